using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Runs the callbacks assigned for a click, and for the pointer entering or leaving the object,
/// each with the data given when it was assigned.
/// </summary>
public class MouseEventsAction : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    private Func<object, int> _onClick;
    private object _onClickData;
    private Func<object, int> _onEnter;
    private object _onEnterData;
    private Func<object, int> _onExit;
    private object _onExitData;

    public void AssignDelegateOnPointerClick(Func<object, int> callback, object data = null)
    {
        _onClick = callback;
        _onClickData = data;
    }

    public void AssignDelegateOnPointerEnter(Func<object, int> callback, object data = null)
    {
        _onEnter = callback;
        _onEnterData = data;
    }

    public void AssignDelegateOnPointerExit(Func<object, int> callback, object data = null)
    {
        _onExit = callback;
        _onExitData = data;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_onClick != null)
            _onClick(_onClickData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (_onEnter != null)
            _onEnter(_onEnterData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (_onExit != null)
            _onExit(_onExitData);
    }
}
