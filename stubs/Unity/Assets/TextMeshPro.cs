// Stand-in for TextMeshPro (TMPro): texts, input fields and dropdowns keep their state and raise
// their events when the value changes, as UnityEngine.UI's do.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text = string.Empty;
        public float fontSize = 14f;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public bool readOnly;
        public int caretPosition;
        private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set
            {
                value = value ?? string.Empty;
                if (_text == value)
                    return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public TMP_Text captionText;
        private int _value;

        /// <summary>As in the engine, a value is kept within the options, and none is set without options.</summary>
        public int value
        {
            get { return _value; }
            set
            {
                if (options.Count == 0)
                    return;
                value = Mathf.Clamp(value, 0, options.Count - 1);
                if (_value == value)
                    return;
                _value = value;
                if (captionText != null)
                    captionText.text = options[value].text;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string t in texts)
                options.Add(new OptionData(t));
        }
    }
}
