/*
 * Keeps a list of image names and, separately, a list of image GameObjects built from the
 * GenericLogo prefab in Resources. Names carry over when copying, but the GameObjects do not: the
 * copy constructor starts Images empty. ShouldSerializeImages returns false, which tells
 * XmlSerializer to leave Images out.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

//Genesis World image manager.
public class ImageManager
{
    List<GameObject> _Images;
    List<string> _ImageNames;

    //Init
    public ImageManager()
    {
        Images = new List<GameObject>();
        ImageNames = new List<string>();
    }

    public ImageManager(List<string> imageNames)
    {
        Images = new List<GameObject>();
        ImageNames = imageNames != null ? imageNames.Clone() : new List<string>();
    }

    /// <summary>
    /// Stores the given list itself, not a copy, so later changes made by the caller show up here.
    /// </summary>
    public ImageManager(List<GameObject> images)
    {
        ImageNames = new List<string>();
        Images = images;
    }

    public ImageManager(ImageManager other)
    {
        Images = new List<GameObject>();
        ImageNames = other.ImageNames != null ? other.ImageNames.Clone() : new List<string>();
    }

    public List<GameObject> Images
    {
        get { return _Images; }
        set { _Images = value; }
    }

    public List<string> ImageNames
    {
        get { return _ImageNames; }
        set { _ImageNames = value; }
    }

    //Methods
    public void Clear()
    {
        // Destroys each image GameObject, walking backwards, then empties both lists.
        for (int i = Images.Count - 1; i >= 0; i--)
        {
            UnityEngine.GameObject.Destroy(Images[i].gameObject);
        }

        Images.Clear();
        ImageNames.Clear();
    }

    /// <summary>
    /// Returns a new GenericLogo instance. The texture is looked up by file name alone at the
    /// Resources root, so "images/logo.png" loads "logo". If no texture is found, the prefab's own
    /// sprite stays.
    /// </summary>
    public static GameObject LoadImage(string imagePath)
    {
        GameObject newImage = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GenericLogo")) as GameObject;
        Texture2D texture = Resources.Load(Path.GetFileNameWithoutExtension(imagePath)) as Texture2D;

        if (texture)
        {
            // The sprite covers the whole texture, and its pivot is the zero vector, the
            // bottom-left corner.
            newImage.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
        }

        return newImage;
    }

    public static GameObject LoadImage(Texture2D texture)
    {
        GameObject newImage = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GenericLogo")) as GameObject;
        newImage.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
        return newImage;
    }

    public List<GameObject> LoadImages()
    {
        List<GameObject> result = new List<GameObject>();

        for (int i = 0; ImageNames != null && i < ImageNames.Count; i++)
        {
            result.Add(LoadImage(ImageNames[i]));
        }

        return result;
    }

    public List<GameObject> LoadImages(List<string> imageNames)
    {
        List<GameObject> result = new List<GameObject>();

        for (int i = 0; imageNames != null && i < imageNames.Count; i++)
        {
            result.Add(LoadImage(imageNames[i]));
        }

        return result;
    }

    public void AddImage(string textureName)
    {
        ImageNames.Add(textureName);
    }

    /// <summary>
    /// Records only a name equal to the current name count, such as "2" when two names exist.
    /// </summary>
    public void AddImage(Texture2D texture)
    {
        ImageNames.Add(ImageNames.Count.ToString());
    }

    /// <summary>
    /// The name matches the image's index in Images only if both lists had the same length
    /// beforehand.
    /// </summary>
    public void AddImage(GameObject image)
    {
        ImageNames.Add(ImageNames.Count.ToString());
        Images.Add(image);
    }

    public bool ShouldSerializeImages()
    {
        return false;
    }

    //Deep copy
    public ImageManager Clone()
    {
        return new ImageManager(this);
    }
}
