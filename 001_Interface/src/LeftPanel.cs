/*
 * Slides a side panel in and out by moving its anchors. While shown, the panel spans 0 to 0.25 of
 * the parent's width and the content starts at 0.25; while hidden, the panel sits at -0.25 to 0
 * and the content starts at 0. HideOrShowPanel flips the state, and Update animates the change
 * over about 0.2 seconds, because the timer falls from 1 by five times the frame time.
 */
using Interface;
using UnityEngine;

public class LeftPanel : MonoBehaviour
{
    public GameObject panel;
    public GameObject contentpanel;
    private RectTransform rect;
    private RectTransform rectContent;

    private float _transitionTime = -1;
    private bool  _isInTransition;
    private float _position;
    private float _currentPosition;

    private bool _isActive = true;

    private void Start()
    {
        rect = panel.GetComponent<RectTransform>();
        rectContent = contentpanel.GetComponent<RectTransform>();
    }

    private void Update()
    {
        if (_transitionTime > 0)
            _transitionTime -= Time.deltaTime * 5;
        else
        {
            _isInTransition = false;
        }

        if (_isInTransition)
        {
            float start = _position;
            float end   = _isActive ? 0.25f : 0;

            // The timer runs from 1 to 0 and the result is subtracted from 0.25, so hiding from
            // start 0.25 moves the right anchor through 0.25 and 0.125 towards 0. The clamp keeps
            // the value in range when the last step drives the timer below zero.
            _currentPosition = start + (end - start) * _transitionTime;
            _currentPosition = Mathf.Clamp(_currentPosition, Mathf.Min(start, end), Mathf.Max(start, end));

            rect.anchorMin = new Vector2(0.25f - _currentPosition - 0.25f, 0);
            rect.anchorMax = new Vector2(0.25f - _currentPosition, 1);
            rectContent.anchorMin = new Vector2(0.25f - _currentPosition, 0);
        }
        else
        {
            rect.anchorMin = new Vector2((_isActive ? 0.25f : 0) - 0.25f, 0);
            rect.anchorMax = new Vector2((_isActive ? 0.25f : 0), 1);
            _position      = rect.anchorMax.x;
            rectContent.anchorMin = new Vector2((_isActive ? 0.25f : 0), 0);
        }
    }

    public void HideOrShowPanel()
    {
        // Calls made during an animation are ignored; the animation's start point is read from the
        // current anchor.
        if (_isInTransition) return;


            _isActive       = !_isActive;
            _transitionTime = 1;
            _isInTransition = true;
            _position       = rect.anchorMax.x;
    }
}
