using System.Collections.Generic;

/// <summary>
/// Options of a dropdown and the index selected. The defaults are no options and index 0.
/// </summary>
public class DropdownInfo
{
    public int IndexSelected;
    public List<string> Options;

    public DropdownInfo()
    {
        IndexSelected = 0;
        Options = new List<string>();
    }
}
