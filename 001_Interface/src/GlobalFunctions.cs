using System;
using System.Globalization;

public static class GlobalFunctions
{
    /// <summary>
    /// The text read as a T, or defaultValue when it does not read as one.
    /// </summary>
    public static T Parse<T>(string s, T defaultValue)
    {
        try
        {
            return (T)Convert.ChangeType(s, typeof(T), CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }
}
