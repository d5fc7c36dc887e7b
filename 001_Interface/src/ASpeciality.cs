/*
 * Keeps one named speciality entry with a random Id and stores it as Specialities/<Id>.json in the
 * data folder. Constructing or renaming calls Save, which writes only a non-empty name that no
 * other entry in the manager's specialities list has. Remove deletes that file and drops the entry
 * from the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ASpeciality
{
    public string Id;
    public string value;

    /// <summary>
    /// Create a new Speciality
    /// </summary>
    public ASpeciality()
    {
        // The Id is a hyphen-free 32-hex-digit Guid, and it names the file that Save writes and
        // Remove deletes.
        Id = System.Guid.NewGuid().ToString("N");
        value = string.Empty;
        Save();
    }

    /// <summary>
    /// Create new Speciality with str as value.
    /// </summary>
    /// <param name="str"></param>
    public ASpeciality(string str)
    {
        Id = System.Guid.NewGuid().ToString("N");
        value = str;
        Save();
    }

    /// <summary>
    /// Rename a speciality.
    /// </summary>
    /// <param name="str"></param>
    public void Rename(string str)
    {
        value = str;
        this.Save();
    }

    /// <summary>
    /// Remove a speciality from files.
    /// </summary>
    public void Remove()
    {
        if (System.IO.File.Exists(Interface.InterfaceManager.singleton.GPDataFolderPath + "/Specialities/" + Id + ".json"))
        {
            System.IO.File.Delete(Interface.InterfaceManager.singleton.GPDataFolderPath + "/Specialities/" + Id + ".json");
        }
        Interface.InterfaceManager.singleton.sceneScript.GPManager.specialities.Remove(this);
    }

    /// <summary>
    /// Update a speciality.
    /// </summary>
    public void Save()
    {
        // The entry itself is excluded from the name check, so re-saving under an unchanged name
        // writes again. A duplicate or empty name returns before any file is touched.
        if (value == string.Empty || Interface.InterfaceManager.singleton.sceneScript.GPManager.specialities.Find(x => x.value == value && x != this) != null)
        {
            return;
        }
        Debug.Log("Save new Speciality {" + Id + ";" + value + "}"); 
        CommunicationManager.ExportClass(Interface.InterfaceManager.singleton.GPDataFolderPath + "/Specialities/" + Id + ".json", this, true);
    }
}
