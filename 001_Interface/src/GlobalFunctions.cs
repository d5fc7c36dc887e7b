using System;
using System.Globalization;
using System.Text.RegularExpressions;

public static class GlobalFunctions
{
    /// <summary>
    /// The number the text starts with, read as a T ("3.exe" gives 3), or defaultValue when it
    /// does not start with one.
    /// </summary>
    public static T Parse<T>(string s, T defaultValue)
    {
        try
        {
            return (T)Convert.ChangeType(Regex.Match(s, @"^\s*[-+]?\d+(\.\d+)?").Value, typeof(T), CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }
}
