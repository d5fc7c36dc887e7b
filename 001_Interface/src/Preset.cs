using System.Collections.Generic;

/// <summary>
/// A practitioner's chart settings for one module: the chart type, whether input and output
/// values are shown, and the Ids of the ticked parameters.
/// </summary>
public class Preset
{
    public string ModuleId;
    public AModule.GraphType GraphType;
    public bool DisplayInputValues;
    public bool DisplayOutputValues;
    public List<string> PropertyIds;

    public Preset()
    {
        ModuleId = string.Empty;
        GraphType = AModule.GraphType.UNKNOWN;
        DisplayInputValues = true;
        DisplayOutputValues = false;
        PropertyIds = new List<string>();
    }

    public Preset(string moduleId, AModule.GraphType graphType, bool displayInputValues, bool displayOutputValues, List<string> propertyIds)
    {
        ModuleId = moduleId != null ? moduleId : string.Empty;
        GraphType = graphType;
        DisplayInputValues = displayInputValues;
        DisplayOutputValues = displayOutputValues;
        PropertyIds = propertyIds != null ? propertyIds.Clone() : new List<string>();
    }
}
