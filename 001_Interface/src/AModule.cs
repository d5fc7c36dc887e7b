using System.Collections.Generic;

/// <summary>
/// One exercise module of the catalogue (GPData/*Module.json). Name is ';'-separated: its parts
/// give the French and English names (see InterfaceManager.GetModuleName).
/// </summary>
public class AModule
{
    /// <summary>
    /// Chart types a module offers. The order is kept: Graph.type is stored by index.
    /// </summary>
    public enum GraphType
    {
        UNKNOWN,
        HISTOGRAM,
        LINECHART,
        RADAR,
        PIE,
        VVSCHART,
        VOLUME
    }

    /// <summary>
    /// Bit flags: NEURO 1, BALANCE 2, FUNCTIONAL 4, MOTIONSICKNESS 8, the others their sums, as
    /// LauncherPanel adds 2^i per family toggle and bit-tests the value.
    /// </summary>
    public enum ModuleFamily
    {
        NONE,
        NEURO,
        BALANCE,
        NEURO_BALANCE,
        FUNCTIONAL,
        NEURO_FUNCTIONAL,
        BALANCE_FUNCTIONAL,
        NEURO_BALANCE_FUNCTIONAL,
        MOTIONSICKNESS
    }

    /// <summary>
    /// Bit flags too: REEDUCATION 1, RESULTS 2, BOTH 3.
    /// </summary>
    public enum ModuleUsage
    {
        NONE,
        REEDUCATION,
        RESULTS,
        BOTH
    }

    public string Id;
    public string Name;
    public string LogoPath;
    public string Description;
    public string Indication;
    public string MedicalDevice;
    public string SerialNumber;
    public ModuleFamily Family;
    public ModuleUsage Usage;
    public List<string> PathologieList;
    public List<GraphType> GraphTypes;

    public AModule()
    {
        Id = System.Guid.NewGuid().ToString("N");
        Name = string.Empty;
        LogoPath = string.Empty;
        Description = string.Empty;
        Indication = string.Empty;
        MedicalDevice = string.Empty;
        SerialNumber = string.Empty;
        Family = ModuleFamily.NONE;
        Usage = ModuleUsage.NONE;
        PathologieList = new List<string>();
        GraphTypes = new List<GraphType>();
    }
}
