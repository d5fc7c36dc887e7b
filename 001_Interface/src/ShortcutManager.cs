/*
 * Keeps a list of image path strings; constructors store the Clone() of a supplied list or start
 * empty for null, and Clone goes through the copy constructor.
 */
using System.Collections.Generic;

public class ShortcutManager
{
    public List<string> ImagePaths;

    public ShortcutManager()
    {
        ImagePaths = new List<string>();
    }

    public ShortcutManager(string richTextContent, List<string> imagePaths = null)
    {
        ImagePaths = imagePaths != null ? imagePaths.Clone() : new List<string>();
    }

    public ShortcutManager(ShortcutManager other)
    {
        ImagePaths = other.ImagePaths != null ? other.ImagePaths.Clone() : new List<string>();
    }

    /// <summary>
    /// Appends as given; duplicates and null are accepted.
    /// </summary>
    public void AddImagePath(string imageName)
    {
        ImagePaths.Add(imageName);
    }

    public ShortcutManager Clone()
    {
        return new ShortcutManager(this);
    }
}
