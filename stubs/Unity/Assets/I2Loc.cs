// Stand-in for the I2 Localization asset (I2.Loc): the current language ("English" or "French"),
// kept between runs in Application.persistentDataPath as the asset keeps it in the player prefs.
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static string _language;

        private static string SavedLanguagePath
        {
            get { return Path.Combine(Application.persistentDataPath, "I2Language.txt"); }
        }

        public static string CurrentLanguage
        {
            get
            {
                if (_language == null)
                    _language = File.Exists(SavedLanguagePath) ? File.ReadAllText(SavedLanguagePath).Trim()
                        : Application.systemLanguage == SystemLanguage.French ? "French" : "English";
                return _language;
            }
            set
            {
                if (value == _language)
                    return;
                _language = value;
                if (Application.persistentDataPath != string.Empty)
                    File.WriteAllText(SavedLanguagePath, value);
            }
        }

        /// <summary>Forgets the language read, so that the next read takes the saved one.</summary>
        public static void Reload()
        {
            _language = null;
        }
    }
}
