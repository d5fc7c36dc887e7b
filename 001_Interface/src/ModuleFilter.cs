using Interface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One module icon of the session filter. A click takes the module out of
/// GPManager.ModuleIDsFilter, dimming the icon, or puts it back, then the session list is
/// rebuilt. The hovered flag lets InterfaceManager show the module's name.
/// </summary>
public class ModuleFilter : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public AModule module;
    public GameObject moduleImage;
    public bool hovered;

    public void OnPointerClick(PointerEventData eventData)
    {
        GPManager gpManager = InterfaceManager.singleton.sceneScript.GPManager;
        bool filtered = gpManager.ModuleIDsFilter.Remove(module.Id);
        if (!filtered)
            gpManager.ModuleIDsFilter.Add(module.Id);
        moduleImage.GetComponent<Image>().color = new Color(1f, 1f, 1f, filtered ? 0.3f : 1f);
        InterfaceManager.singleton.RefreshSessions();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        hovered = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        hovered = false;
    }
}
