/*
 * Keeps one named pathology entry with a random Id and writes it as Pathologies/<Id>.json under
 * the data folder. Both constructors and Rename end in Save, which writes nothing for an empty
 * name or a name another entry in the manager's pathologies list already holds. Remove deletes the
 * file and takes the entry out of that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class APathologie
{
    public string Id;
    public string value;

    /// <summary>
    /// Create a new Pathologie
    /// </summary>
    public APathologie()
    {
        // The "N" format gives the Guid as 32 hex digits with no hyphens, and this Id is also the
        // file name used by Save and Remove.
        Id = System.Guid.NewGuid().ToString("N");
        value = string.Empty;
        Save();
    }

    /// <summary>
    /// Create new Pathologie with str as value.
    /// </summary>
    /// <param name="str"></param>
    public APathologie(string str)
    {
        Id = System.Guid.NewGuid().ToString("N");
        value = str;
        Save();
    }

    /// <summary>
    /// Rename a pathologie.
    /// </summary>
    /// <param name="str"></param>
    public void Rename(string str)
    {
        value = str;
        this.Save();
    }

    /// <summary>
    /// Remove a pathologie from files.
    /// </summary>
    public void Remove()
    {
        if (System.IO.File.Exists(Interface.InterfaceManager.singleton.GPDataFolderPath + "/Pathologies/" + Id + ".json"))
        {
            System.IO.File.Delete(Interface.InterfaceManager.singleton.GPDataFolderPath + "/Pathologies/" + Id + ".json");
        }
        Interface.InterfaceManager.singleton.sceneScript.GPManager.pathologies.Remove(this);
    }

    /// <summary>
    /// Update a pathologie.
    /// </summary>
    public void Save()
    {
        // Find compares by value but skips this instance, so saving an entry again under its own
        // name still writes the file. A second entry whose name matches an existing one is not
        // written.
        if (value == string.Empty || Interface.InterfaceManager.singleton.sceneScript.GPManager.pathologies.Find(x => x.value == value && x != this) != null)
        {
            return;
        }
        Debug.Log("Save new Pathologie {" + Id + ";" + value + "}"); 
        CommunicationManager.ExportClass(Interface.InterfaceManager.singleton.GPDataFolderPath + "/Pathologies/" + Id + ".json", this, true);
    }
}
