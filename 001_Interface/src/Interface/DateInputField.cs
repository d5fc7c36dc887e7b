/*
 * Splits a date across several input fields and joins it back, with '/' between the parts.
 */
namespace Interface
{
    using UnityEngine;
    using UnityEngine.UI;

    public class DateInputField : MonoBehaviour
    {
        public InputField[] inputs;

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
        }

        public void SetText(string text)
        {
            // Missing parts become empty and extra parts are ignored: with three fields, '12/05'
            // fills '12', '05' and ''.
            string[] sd = text.Split('/');
            for (int i = 0; i < inputs.Length; i++)
            {
                if (sd.Length > i)
                {
                    inputs[i].text = sd[i];
                }
                else
                {
                    inputs[i].text = string.Empty;
                }
            }
        }

        public string GetText()
        {
            // Needs at least three inputs; empty fields still produce the separators, giving '//'.
            return inputs[0].text + "/" + inputs[1].text + "/" + inputs[2].text;
        }
    }
}
