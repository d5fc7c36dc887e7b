// Stand-in for TextMeshPro (TMPro): texts, input fields and dropdowns keep their state and raise
// their events when the value changes, as UnityEngine.UI's do (and through the same bases).
using System;
using System.Collections.Generic;
using UnityEngine;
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

    public class TMP_InputField : TextFieldBase
    {
    }

    public class TMP_Dropdown : DropdownBase<TMP_Dropdown.OptionData>
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public TMP_Text captionText;

        protected override OptionData NewOption(string text)
        {
            return new OptionData(text);
        }

        protected override void ShowCaption()
        {
            if (captionText != null)
                captionText.text = options[value].text;
        }
    }
}
