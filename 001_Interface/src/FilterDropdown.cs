/*
 * Filters the options of the Dropdown on this object by the text in FilterText, and can
 * autocomplete an InputField. Start saves the Dropdown's options as the unfiltered reference list.
 * Each Update compares FilterText with the last text it saw. Only when the text has changed does
 * it rebuild the visible options from that list and possibly complete the input. _BeforeCompletion
 * holds what was typed before the last completion, so deleting characters does not start a new
 * completion.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FilterDropdown : MonoBehaviour
{
    private string _LocalFiltering;
    private List<Dropdown.OptionData> _RefListChoices;
    private List<Dropdown.OptionData> _ListChoices;
    private string _BeforeCompletion;

    public Text FilterText;
    public InputField InputField;

    /// <summary>
    /// Writes wordResult into the input field and selects from anchorPos to endPos, where -1 means
    /// the end of the word. A bad interval only logs a warning: the text is still set, but no
    /// selection is made.
    /// </summary>
    private void SetAutocompletionOnInputField(string wordResult, int anchorPos = 0, int endPos = -1)
    {
        if (wordResult == null)
        {
            Debug.LogError("The reference to the string given was null");
            return;
        }

        if (endPos == -1)
        {
            endPos = wordResult.Length;
        }

        if (anchorPos < 0 || endPos < 0 || anchorPos > endPos || endPos < anchorPos)
        {
            Debug.LogWarning("The interval given was incorrect, selection will not be set");
        }

        InputField.text = wordResult != null ? wordResult.Clone() as string : string.Empty;

        if (anchorPos >= 0 && endPos >= 0 && anchorPos <= endPos && endPos >= anchorPos)
        {
            InputField.selectionAnchorPosition = anchorPos;
            InputField.selectionFocusPosition = endPos;
        }
    }

    /// <summary>
    /// Reloads the reference list from the Dropdown's current options. Call this, or the overload,
    /// after the options change; otherwise filtering keeps using the old list.
    /// </summary>
    public void RefreshRefListChoices()
    {
        _RefListChoices = GetComponent<Dropdown>() != null && GetComponent<Dropdown>().options != null ? GetComponent<Dropdown>().options.Clone() : new List<Dropdown.OptionData>();
    }

    public void RefreshRefListChoices(List<Dropdown.OptionData> options)
    {
        _RefListChoices = options != null ? options.Clone() : new List<Dropdown.OptionData>();
    }

    // Use this for initialization
    void Start()
    {
        RefreshRefListChoices();
        _ListChoices = new List<Dropdown.OptionData>();
        _LocalFiltering = FilterText.text != null ? FilterText.text.Clone() as string : string.Empty;
        _BeforeCompletion = null;
    }

    // Update is called once per frame
    void Update()
    {
        if (_LocalFiltering != null && _LocalFiltering != FilterText.text)
        {
            string bestChoice = null;
            _ListChoices.Clear();

            // Matching is a case-insensitive prefix test. With reference options Apple, Apricot
            // and Banana and the filter "ap", the list becomes --, Apple, Apricot, and Apple is
            // the best choice.
            for (int i = 0; i < _RefListChoices.Count; i++)
            {
                if (_RefListChoices[i].text.ToLower().StartsWith(FilterText.text.ToLower()))
                {
                    if (FilterText.text != string.Empty && bestChoice == null)
                    {
                        bestChoice = _RefListChoices[i].text != null ? _RefListChoices[i].text.Clone() as string : string.Empty;
                    }

                    _ListChoices.Add(new Dropdown.OptionData(_RefListChoices[i].text != null ? _RefListChoices[i].text.Clone() as string : string.Empty));
                }
            }

            if (_ListChoices.Count > 0 && _ListChoices[0].text != "--")
            {
                _ListChoices.Insert(0, new Dropdown.OptionData("--"));
            }

            // Completion happens only when the filter has grown past the text remembered before
            // the last completion. With the input "ap", the field shows "Apple" with "ple"
            // selected (positions 2 to 5), so further typing replaces the suggestion.
            if (InputField != null && bestChoice != null && (_BeforeCompletion == null || FilterText.text.Length > _BeforeCompletion.Length))
            {
                _BeforeCompletion = FilterText.text != null ? FilterText.text.Clone() as string : string.Empty;
                SetAutocompletionOnInputField(bestChoice, InputField.text.Length, -1);
            }
            else if (_BeforeCompletion != null && _BeforeCompletion.Length > FilterText.text.Length && _BeforeCompletion.ToLower().StartsWith(FilterText.text.ToLower()))
            {
                // When the user deletes back through a completion, only the remembered text
                // shrinks, so a later longer entry can complete again.
                _BeforeCompletion = FilterText.text != null ? FilterText.text.Clone() as string : string.Empty;
            }

            GetComponent<Dropdown>().options = _ListChoices;
            _LocalFiltering = FilterText.text != null ? FilterText.text.Clone() as string : string.Empty;
        }
    }
}
