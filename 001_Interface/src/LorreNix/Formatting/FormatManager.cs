/*
 * Keeps a list of named font presets and a screen scale factor for UI code. A single component
 * instance, reachable through a static field, provides both and also runs in the editor. Lookups
 * by index fall back to a default preset. The scale factor compares the current screen against a
 * reference resolution.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace LorreNix.Formatting
{
    [Serializable]
    public class Format
    {
        public string formatName = string.Empty;

        public int fontSize = 14;
        public FontStyle fontStyle = FontStyle.Normal;
    }

    [ExecuteInEditMode]
    public class FormatManager : MonoBehaviour
    {
        /// <summary>
        /// The first Awake sets this field. Any later instance destroys its own component, so only
        /// one instance stays reachable.
        /// </summary>
        public static FormatManager instance = null; // Singleton
        public bool dontDestroyOnLoad = false;

        public Vector2 baseRatio = new Vector2(1920, 1080);
        public List<Format> formatTypes = new List<Format>();

        // Awake is called when the script instance is being loaded.
        void Awake()
        {
            if(dontDestroyOnLoad)
            {
                DontDestroyOnLoad(this);
            }
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }
        }

        private void Update()
        {
            if (instance == null)
            {
                // Under ExecuteInEditMode the static field is reset when scripts reload, so Update
                // registers the instance again.
                Awake();
            }

            for (int i = 0; i < formatTypes.Count; ++i)
            {
                if (formatTypes[i].formatName == string.Empty)
                {
                    // A preset with no name is named after its index; for example, the third entry
                    // becomes Format_2.
                    formatTypes[i].formatName = "Format_" + i;
                }
            }
        }

        public bool isFormatCreated (int formatIndex)
        {
            return formatIndex >= 0 && formatIndex < formatTypes.Count;
        }

        public Format GetFormat(int formatIndex)
        {
            if (!isFormatCreated(formatIndex))
            {
                // An out-of-range index returns a fresh default preset (size 14, Normal) that is
                // not added to the list.
                return new Format();
            }
            return formatTypes[formatIndex];
        }

        public int GetFontSize(int formatIndex)
        {
            return GetFormat(formatIndex).fontSize;
        }

        public FontStyle GetFontStyle(int formatIndex)
        {
            return GetFormat(formatIndex).fontStyle;
        }

        public float GetRatio()
        {
            // Example: at 1280x720 against 1920x1080 both ratios are 0.667. At 2560x1080 the
            // result is min(1.333, 1) = 1, so the tighter axis decides.
            float ratioX = Screen.width / instance.baseRatio.x;
            float ratioY = Screen.height / instance.baseRatio.y;
            return Mathf.Min(ratioX, ratioY);
        }
    }
}
