using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of texts where several can be ticked; GetValues gives the ticked indexes.
/// </summary>
public class MultipleDropdown : MonoBehaviour
{
    public List<string> options = new List<string>();
    private readonly List<int> _values = new List<int>();

    public void ClearOptions()
    {
        options.Clear();
        _values.Clear();
    }

    public void AddOption(string option)
    {
        options.Add(option);
    }

    /// <summary>
    /// A click on an option ticks it, or unticks it when it was ticked.
    /// </summary>
    public void ToggleOption(int index)
    {
        if (!_values.Remove(index) && index >= 0 && index < options.Count)
            _values.Add(index);
    }

    public IEnumerable<int> GetValues()
    {
        return _values.ToArray();
    }
}
