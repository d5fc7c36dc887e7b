/*
 * Sets the scroll content's height each frame to its starting height plus the current heights of
 * its mini panels. For example, a base of 100 with panels of 50 and 70 gives 220.
 */
namespace Interface
{
    using UnityEngine;

    public class ContentScrollView : MonoBehaviour
    {
        public RectTransform content;
        public LeftMiniPanel[] minipanels;

        private float height;

        // Use this for initialization
        private void Start()
        {
            height = content.GetComponent<RectTransform>().sizeDelta.y;
        }

        // Update is called once per frame
        private void Update()
        {
            var _height = height;
            foreach (var mini in minipanels)
            {
                _height += mini.GetSize().y;
            }
            content.GetComponent<RectTransform>().sizeDelta = Vector2.up * _height;
        }
    }
}
