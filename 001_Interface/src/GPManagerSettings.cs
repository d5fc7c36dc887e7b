/*
 * Holds the global options: a remembered practionner ID, the module location paths, and display
 * and export preferences. Their defaults include English, automatic file opening and CSV format 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

//Genesis World package manager global settings
public class GPManagerSettings
{
    public string PractionnerIDRemembered;
    public List<string> ModulesLocationPaths;
    public int dateFormatIndex;
    public string language = "English";
    public string logoPath = string.Empty;
    public bool automaticFileOpening = true;
    public int csvFormat = 1;

    //Init
    public GPManagerSettings()
    {
        PractionnerIDRemembered = string.Empty;
        ModulesLocationPaths = new List<string>();
    }

    /// <summary>
    /// Only the ID and paths are taken here. The other options keep their declared defaults, and
    /// dateFormatIndex starts at 0.
    /// </summary>
    public GPManagerSettings(string practionnerIDRemembered, List<string> modulesLocationPaths = null)
    {
        PractionnerIDRemembered = practionnerIDRemembered != null ? practionnerIDRemembered.Clone() as string : string.Empty;
        ModulesLocationPaths = modulesLocationPaths != null ? modulesLocationPaths.Clone() : new List<string>();
    }

    /// <summary>
    /// Copies all seven fields, using an empty ID or path list when the source's are null. other
    /// must not be null.
    /// </summary>
    public GPManagerSettings(GPManagerSettings other)
    {
        PractionnerIDRemembered = other.PractionnerIDRemembered != null ? other.PractionnerIDRemembered.Clone() as string : string.Empty;
        ModulesLocationPaths = other.ModulesLocationPaths != null ? other.ModulesLocationPaths.Clone() : new List<string>();
        dateFormatIndex = other.dateFormatIndex;
        language = other.language;
        logoPath = other.logoPath;
        automaticFileOpening = other.automaticFileOpening;
        csvFormat = other.csvFormat;
    }

    //Deep copy
    public GPManagerSettings Clone()
    {
        return new GPManagerSettings(this);
    }
}
