/*
 * Holds usage advice as rich text plus a list of image paths. Constructors replace a null text
 * with an empty string and a null list with an empty one, storing the list's Clone() rather than
 * the argument. AddImagePath appends to the list, and Clone goes through the copy constructor.
 */
using System.Collections.Generic;

public class UsingAdviceManager
{
    public string RichTextContent;
    public List<string> ImagePaths;

    public UsingAdviceManager()
    {
        RichTextContent = string.Empty;
        ImagePaths = new List<string>();
    }

    public UsingAdviceManager(string richTextContent, List<string> imagePaths = null)
    {
        RichTextContent = richTextContent != null ? (richTextContent.Clone() as string) : string.Empty;
        ImagePaths = imagePaths != null ? imagePaths.Clone() : new List<string>();
    }

    public UsingAdviceManager(UsingAdviceManager other)
    {
        RichTextContent = other.RichTextContent != null ? (other.RichTextContent.Clone() as string) : string.Empty;
        ImagePaths = other.ImagePaths != null ? other.ImagePaths.Clone() : new List<string>();
    }

    public void AddImagePath(string imageName)
    {
        // Appends as given; duplicates and null are accepted.
        ImagePaths.Add(imageName);
    }

    public UsingAdviceManager Clone()
    {
        return new UsingAdviceManager(this);
    }
}
