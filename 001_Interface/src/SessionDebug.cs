using Interface;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A row of the session list: a click shows the session's parameters and results.
/// </summary>
public class SessionDebug : MonoBehaviour, IPointerClickHandler
{
    public GameObject item;
    public Session session;
    public AModule module;

    public void OnPointerClick(PointerEventData eventData)
    {
        InterfaceManager.singleton.sceneScript.OnSessionChange(item, session, module);
    }
}
