using System.Collections.Generic;

/// <summary>
/// One named value of a session's settings. Name holds the "French" and "English" labels.
/// Content is a number, a text, "Time:&lt;seconds&gt;", or a SliderInfo or DropdownInfo object.
/// Id equals the parameter's key in its ParameterManager.
/// </summary>
public class AParameter
{
    public enum Type
    {
        INPARAMETER,
        OUTPARAMETER,
        RESULTPARAMETER
    }

    public string Id;
    public Dictionary<string, string> Name;
    public object Content;
    public Type ParamType;
    public bool Visibility;
    public string Prefix;
    public string Suffix;
    public bool IsDirector;

    public AParameter()
    {
        Id = string.Empty;
        Name = new Dictionary<string, string>();
        Content = null;
        ParamType = Type.INPARAMETER;
        Visibility = true;
        Prefix = string.Empty;
        Suffix = string.Empty;
        IsDirector = false;
    }

    public AParameter(Dictionary<string, string> name, object content, bool visibility, Type paramType, string suffix = "")
        : this()
    {
        Name = name != null ? new Dictionary<string, string>(name) : new Dictionary<string, string>();
        Content = content;
        Visibility = visibility;
        ParamType = paramType;
        Suffix = suffix != null ? suffix : string.Empty;
    }
}
