using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dropdown where several options can be ticked. Results holds the ticked options by index;
/// each option carries the object it stands for. The caption lists the ticked options.
/// </summary>
public class MultipleChoiceDropdown : MonoBehaviour
{
    public class ItemData
    {
        public string text;
        public object ObjInstance;
    }

    public class Option
    {
        private readonly MultipleChoiceDropdown _owner;
        private readonly int _index;
        public readonly ItemData Data;

        internal Option(MultipleChoiceDropdown owner, int index, ItemData data)
        {
            _owner = owner;
            _index = index;
            Data = data;
        }

        public bool Selected
        {
            get { return _owner.Results.ContainsKey(_index); }
            set
            {
                if (value)
                    _owner.Results[_index] = this;
                else
                    _owner.Results.Remove(_index);
                _owner.RefreshCaption();
            }
        }
    }

    public Text CaptionText;
    public List<Option> Options = new List<Option>();
    public Dictionary<int, Option> Results = new Dictionary<int, Option>();

    public void ClearOptions()
    {
        Options.Clear();
        Results.Clear();
        RefreshCaption();
    }

    public void AddOption(Dropdown.OptionData option, object objInstance, bool selected)
    {
        Options.Add(new Option(this, Options.Count, new ItemData { text = option.text, ObjInstance = objInstance }));
        Options[Options.Count - 1].Selected = selected;
    }

    private void RefreshCaption()
    {
        List<string> texts = new List<string>();
        foreach (Option option in Options)
            if (option.Selected)
                texts.Add(option.Data.text);
        CaptionText.text = string.Join(", ", texts.ToArray());
    }
}
