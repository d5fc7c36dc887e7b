/*
 * Keeps a pathology editor in step with the shared pathology list. Every frame it rebuilds the
 * search dropdown's options from that list in sorted order. It shows the rename and remove
 * controls only while the search text names an existing entry. Add, Rename and Remove act on that
 * same list, and their changes show up in the next frame's rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditPathologiesList : MonoBehaviour
{
	public InputField newPathologie;
	public InputFieldDropdown searchPathologie;
	public InputField newName;
	public Button add;
	public Button remove;
	public Button rename;

	void Update()
	{
		// The search text must match a pathology's value exactly, case included; partial text
		// finds nothing and hides the edit controls.
		APathologie aPathologie = Interface.InterfaceManager.singleton.sceneScript.GPManager.pathologies.Find (x => x.value == searchPathologie.inputField.text);
		newName.gameObject.SetActive (aPathologie != null);
		remove.gameObject.SetActive (aPathologie != null);
		rename.gameObject.SetActive (aPathologie != null);
		searchPathologie.options.Clear ();
		foreach (APathologie aPathol in Interface.InterfaceManager.singleton.sceneScript.GPManager.pathologies)
			searchPathologie.options.Add (aPathol.value);
		searchPathologie.options.Sort ((x, y) => x.CompareTo(y));
	}

	void OnEnable()
	{
	}

	public void Add()
	{
		// Only empty text is refused; the list is not checked for an existing entry, so the same
		// name can be added twice.
		if (newPathologie.text != string.Empty) {
			Interface.InterfaceManager.singleton.sceneScript.GPManager.pathologies.Add (new APathologie(newPathologie.text));
			OnEnable ();
		}
	}

	public void Rename()
	{
		APathologie aPathologie = Interface.InterfaceManager.singleton.sceneScript.GPManager.pathologies.Find (x => x.value == searchPathologie.inputField.text);
		if (aPathologie != null && !string.IsNullOrEmpty (newName.text))
			aPathologie.Rename (newName.text);
	}
			
	public void Remove()
	{
		APathologie aPathologie = Interface.InterfaceManager.singleton.sceneScript.GPManager.pathologies.Find (x => x.value == searchPathologie.inputField.text);
		if (aPathologie != null)
			aPathologie.Remove ();
	}
}
