/*
 * Copies color and text onto the Image and Text in Awake, in Start and every frame, also in edit
 * mode. Later assignments from LegendManager or the Inspector therefore show at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    [ExecuteInEditMode]
    public class LegendElement : MonoBehaviour
    {
        public Color color;
        public string text;
        public Image UI_image;
        public Text UI_text;


        void Awake()
        {
            UI_image.color = color;
            UI_text.text = text;
        }

        void Start()
        {
            UI_image.color = color;
            UI_text.text = text;
        }

        // Update is called once per frame
        void Update()
        {
            UI_image.color = color;
            UI_text.text = text;
        }
    }
}
