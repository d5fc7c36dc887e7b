using System.Collections.Generic;

public static class Extensions
{
    /// <summary>
    /// Shallow copy: a new list holding the same items.
    /// </summary>
    public static List<T> Clone<T>(this List<T> list)
    {
        return new List<T>(list);
    }

    /// <summary>
    /// True when the value equals its type's default, e.g. a KeyValuePair never assigned.
    /// </summary>
    public static bool IsDefault<T>(this T value) where T : struct
    {
        return EqualityComparer<T>.Default.Equals(value, default(T));
    }
}
