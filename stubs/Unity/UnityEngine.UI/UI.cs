// Stand-in for the Unity engine's UnityEngine.UI: the components keep their state (text, isOn,
// value, options, interactable, colours, sprite) and raise their events when the value changes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool _isOn;
        private ToggleGroup _group;

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                _group = value;
                if (_isOn && value != null)
                    value.TurnOthersOff(this);
            }
        }

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                if (value && _group != null)
                    _group.TurnOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;

        internal void TurnOthersOff(Toggle on)
        {
            foreach (Toggle t in Object.FindObjectsOfType<Toggle>())
                if (t != on && t.group == this)
                    t.isOn = false;
        }
    }

    /// <summary>What the engine's text fields (InputField, TMPro's TMP_InputField) have in common.</summary>
    public abstract class TextFieldBase : Selectable
    {
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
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

    public class InputField : TextFieldBase
    {
        public int selectionAnchorPosition;
        public int selectionFocusPosition;
    }

    /// <summary>What the engine's dropdowns (Dropdown, TMPro's TMP_Dropdown) have in common.</summary>
    public abstract class DropdownBase<TOption> : Selectable
    {
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        public List<TOption> options = new List<TOption>();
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
                ShowCaption();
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
                options.Add(NewOption(t));
        }

        protected abstract TOption NewOption(string text);

        protected abstract void ShowCaption();
    }

    public class Dropdown : DropdownBase<Dropdown.OptionData>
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

        public Text captionText;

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

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        private float _value;

        public float value
        {
            get { return _value; }
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (_value == value)
                    return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class AspectRatioFitter : Behaviour
    {
        public enum AspectMode
        {
            None,
            WidthControlsHeight,
            HeightControlsWidth,
            FitInParent,
            EnvelopeParent
        }

        public AspectMode aspectMode;
        public float aspectRatio = 1f;
    }

    public class LayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
    }

    public class Outline : Behaviour
    {
        public Color effectColor = Color.black;
    }
}
