/*
 * Relays pointer enter and exit on this UI object to the OnEnter and OnExit events. While
 * _keepOpen is set, a pointer exit is ignored, so shown content stays until SpecialButton clears
 * the flag or ForceClose is called.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class ActiveOnHoverButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public UnityEvent OnEnter;
    public UnityEvent OnExit;
    private bool _keepOpen = false;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClick()
    {
        OnEnter.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnEnter.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!_keepOpen)
        {
            OnExit.Invoke();
        }
    }

    public void ForceClose()
    {
        _keepOpen = false;
        OnExit.Invoke();
    }

    public void SpecialButton()
    {
        // Each call flips the flag, and OnExit fires only on the call that turns it off. So the
        // first press pins the content open and the second closes it.
        _keepOpen = !_keepOpen;

        if (!_keepOpen)
        {
            OnExit.Invoke();
        }
    }

    public void SpecialButton(bool a)
    {
        _keepOpen = a;

        if (!_keepOpen)
        {
            OnExit.Invoke();
        }
    }

}
