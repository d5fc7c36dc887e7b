/*
 * Reformats an InputField's text on each call to OnValueChange. With French as the current I2
 * localization language, it keeps only the digits and regroups them as 1, 2, 2, 3, 3 and 2 digits
 * separated by spaces. In any other language it only removes spaces. The result is written back
 * with the caret at the end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SecuSocialeValidator : MonoBehaviour
{
    private InputField _input;
    private string savedText = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        // Until Start has run, _input is null and OnValueChange does nothing.
        _input = GetComponent<InputField>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnValueChange()
    {
        if (!_input || _input.text == string.Empty)
            return;
        string text = _input.text.Replace(" ", string.Empty);
        // Text already in the saved compact form is not processed again: after writing "1 23", a
        // call that sees "123" returns here.
        if (text == savedText)
            return;
        string newText = string.Empty;
        try
        {
            int i = 0;
            if (I2.Loc.LocalizationManager.CurrentLanguage == "French")
            {
                savedText = string.Empty;
                for (int letterIndex = 0; letterIndex < text.Length; letterIndex++)
                {
                    try
                    {
                        // int.Parse throws on any non-digit, so that character is dropped: "12a3"
                        // becomes "123".
                        int letter = int.Parse(string.Empty + text[letterIndex]);
                        savedText += letter;
                    }
                    catch (Exception) { }
                }

                // A space is added only when another digit follows, so the text never ends in one:
                // "1234567890123" becomes "1 23 45 678 901 23".
                newText += savedText[i]; i += 1;
                if (savedText.Length > i)
                    newText += " ";
                newText += savedText[i]; i += 1;
                newText += savedText[i]; i += 1;
                if (savedText.Length > i)
                    newText += " ";
                newText += savedText[i]; i += 1;
                newText += savedText[i]; i += 1;
                if (savedText.Length > i)
                    newText += " ";
                newText += savedText[i]; i += 1;
                newText += savedText[i]; i += 1;
                if (savedText.Length > i)
                    newText += " ";
                newText += savedText[i]; i += 1;
                newText += savedText[i]; i += 1;
                newText += savedText[i]; i += 1;
                if (savedText.Length > i)
                    newText += " ";
                newText += savedText[i]; i += 1;
                newText += savedText[i]; i += 1;
                newText += savedText[i]; i += 1;
                if (savedText.Length > i)
                    newText += " ";
                newText += savedText[i]; i += 1;
                newText += savedText[i]; i += 1;
            
            }
            else
            {
                savedText = text;
                newText = savedText;
            }
        }
        catch (System.IndexOutOfRangeException)
        {
    
        }

        while (newText.EndsWith(" ") && newText.Length > 0)
        {
            newText.Substring(0, newText.Length - 1);
        }

        // If reading past the last digit threw, newText holds the groups built so far: "12345"
        // shows as "1 23 45", digits after the thirteenth are not shown, and text with no digits
        // empties the field.
        _input.text = newText;
        _input.caretPosition = newText.Length;
    }

}
