// Stand-in for the Unity engine's graphics objects: textures, sprites, materials, cameras and
// canvases keep their settings; nothing is drawn, so a captured texture stays blank.
using System;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode;
        public int anisoLevel;
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
            return true;
        }

        public Color[] GetPixels()
        {
            return (Color[])_pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            _pixels = (Color[])colors.Clone();
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToJPG(int quality)
        {
            return new byte[0];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int antiAliasing = 1;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture != null ? texture.name : string.Empty };
        }
    }

    public class Material : Object
    {
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        public void Render()
        {
        }
    }

    public class Canvas : Behaviour
    {
    }
}
