/*
 * Holds a manual's rich text and the paths of its images. The constructors replace null text or
 * paths with empty values, and the copy constructor and Clone copy the path list through its
 * Clone.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

//Genesis World manual manager, created to manage a textual manual.
public class ManualManager
{
    public string RichTextContent;
    public List<string> ImagePaths;

    //Init
    public ManualManager()
    {
        RichTextContent = string.Empty;
        ImagePaths = new List<string>();
    }

    /// <summary>
    /// imagePaths is optional; leaving it out gives an empty list that AddImagePath can append to.
    /// </summary>
    public ManualManager(string richTextContent, List<string> imagePaths = null)
    {
        RichTextContent = richTextContent != null ? richTextContent.Clone() as string : string.Empty;
        ImagePaths = imagePaths != null ? imagePaths.Clone() : new List<string>();
    }

    public ManualManager(ManualManager other)
    {
        RichTextContent = other.RichTextContent != null ? other.RichTextContent.Clone() as string : string.Empty;
        ImagePaths = other.ImagePaths != null ? other.ImagePaths.Clone() : new List<string>();
    }

    //Methods
    //Add an image path
    public void AddImagePath(string imageName)
    {
        ImagePaths.Add(imageName);
    }

    //Deep copy
    public ManualManager Clone()
    {
        return new ManualManager(this);
    }
}
