using UnityEngine;

/// <summary>
/// Resizes a texture in place, each new pixel mixing the four nearest source pixels.
/// </summary>
public static class TextureScale
{
    public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
    {
        int oldWidth = texture.width, oldHeight = texture.height;
        Color[] source = texture.GetPixels();
        Color[] result = new Color[newWidth * newHeight];
        float ratioX = newWidth > 1 ? (oldWidth - 1f) / (newWidth - 1f) : 0f;
        float ratioY = newHeight > 1 ? (oldHeight - 1f) / (newHeight - 1f) : 0f;
        for (int y = 0; y < newHeight; y++)
        {
            float fy = y * ratioY;
            int y0 = Mathf.FloorToInt(fy), y1 = Mathf.Min(y0 + 1, oldHeight - 1);
            for (int x = 0; x < newWidth; x++)
            {
                float fx = x * ratioX;
                int x0 = Mathf.FloorToInt(fx), x1 = Mathf.Min(x0 + 1, oldWidth - 1);
                Color top = Lerp(source[y0 * oldWidth + x0], source[y0 * oldWidth + x1], fx - x0);
                Color bottom = Lerp(source[y1 * oldWidth + x0], source[y1 * oldWidth + x1], fx - x0);
                result[y * newWidth + x] = Lerp(top, bottom, fy - y0);
            }
        }
        texture.Resize(newWidth, newHeight);
        texture.SetPixels(result);
        texture.Apply();
    }

    private static Color Lerp(Color a, Color b, float t)
    {
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
}
