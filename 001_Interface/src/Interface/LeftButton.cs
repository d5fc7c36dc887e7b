/*
 * Tints the button's Image with hoverColor while the pointer is over it and restores the colour
 * captured in Start when the pointer leaves; the selection feedback object is switched by
 * LeftMiniPanel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Interface
{
    public class LeftButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Color     hoverColor;
        public GameObject isSelectedFeedBack;
        public GameObject isHoveredFeedBack;

        private Color _initColor;
        private Image _image;

        private void Start()
        {
            _image     = GetComponent<Image>();
            _initColor = _image.color;
        }

        private void Update() { }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _image.color = hoverColor;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _image.color = _initColor;
        }
    }
}
