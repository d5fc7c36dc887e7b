using System.Collections.Generic;

/// <summary>
/// One installable software of the catalogue (GPData/*Package.json). Name is both its install
/// folder and its executable name; ModuleIds lists the modules it holds.
/// </summary>
public class APackage
{
    public string Id;
    public string Name;
    public string SerialNumber;
    public string LogoPath;
    public string Indication;
    public string MedicalDevice;
    public string Documentation;
    public List<string> ModuleIds;

    public APackage()
    {
        Id = System.Guid.NewGuid().ToString("N");
        Name = string.Empty;
        SerialNumber = string.Empty;
        LogoPath = string.Empty;
        Indication = string.Empty;
        MedicalDevice = string.Empty;
        Documentation = string.Empty;
        ModuleIds = new List<string>();
    }
}
