/*
 * Shows an autocomplete list for an input field while the EventSystem selection lies under this
 * object or under the list. Update finds the frame that focus arrives and calls Activation to
 * rebuild the list from matching options. It finds the frame that focus leaves and calls
 * Desactivation to hide and empty the list. Start and an end-of-first-frame coroutine both reset
 * the list and move selection to the parent, so the control starts closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InputFieldDropdown : MonoBehaviour
{
    public InputField inputField;
    public GameObject dropdownScrollView;
    public GameObject content_dropdownScrollView;
    public GameObject prefab_item;

    public List<string> options = new List<string>();

    private bool _isSelected = false;

    // Start is called before the first frame update
    void Start()
    {
        Desactivation();
        EventSystem.current.SetSelectedGameObject(gameObject.transform.parent.gameObject);
        StartCoroutine(WaitAFrame());
    }

    public IEnumerator WaitAFrame()
    {
        yield return new WaitForEndOfFrame();
        Desactivation();
        EventSystem.current.SetSelectedGameObject(transform.parent.gameObject);
        yield return null;
    }

    // Update is called once per frame
    void Update()
    {
        // False when nothing is selected, because FindChildren returns null for a null target.
        bool isSelected = FindChildren(transform, EventSystem.current.currentSelectedGameObject) != null || FindChildren(dropdownScrollView.transform, EventSystem.current.currentSelectedGameObject) != null;
        bool active = (!_isSelected && isSelected);
        bool desactive = (_isSelected && !isSelected);
        _isSelected = isSelected;

        // The list stays as Activation left it (hidden when nothing matches) while selected.
        dropdownScrollView.SetActive(_isSelected && dropdownScrollView.activeSelf);
        // Only these edges rebuild or clear the list; typing while focus stays inside changes
        // nothing until Reload is called.
        if (active)
            Activation();
        if (desactive)
            Desactivation();
    }

    public void Reload()
    {
        Activation();
    }

    /// <summary>
    /// An empty prefix matches every option, so this lists them all.
    /// </summary>
    public void SearchButton()
    {
        inputField.text = string.Empty;
        Activation();
    }

    private Transform FindChildren(Transform parent, GameObject target)
    {
        if (!target)
            return null;
        if (parent.gameObject == target)
            return parent;
        foreach (Transform child in parent)
        {
            Transform result = FindChildren(child, target);
            if (result)
                return result;
        }
        return null;
    }

    private void Activation()
    {
        for (int i = content_dropdownScrollView.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(content_dropdownScrollView.transform.GetChild(i).gameObject);
        }

        // Case-insensitive prefix test in the current culture: typing "par" keeps "Paris" but not
        // "Spar".
        List<string> match = options.FindAll(x => x.StartsWith(inputField.text, true, null));

        dropdownScrollView.SetActive(match.Count > 0);

        foreach (string item in match)
        {
            GameObject clone = Instantiate(prefab_item, content_dropdownScrollView.transform);
            clone.SetActive(true);
            clone.name = item;
            // The option text is stored both as the clone's name, which OnPressItem reads, and in
            // its first child's label.
            clone.transform.GetChild(0).GetComponent<Text>().text = item;
        }
    }

    private void Desactivation()
    {
        dropdownScrollView.SetActive(false);
        for (int i = content_dropdownScrollView.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(content_dropdownScrollView.transform.GetChild(i).gameObject);
        }

    }

    public void OnPressItem(GameObject caller)
    {
        inputField.text = caller.name;
        // Clearing selection makes the next Update see focus leave, which hides and empties the
        // list.
        EventSystem.current.SetSelectedGameObject(null);
    }
}
