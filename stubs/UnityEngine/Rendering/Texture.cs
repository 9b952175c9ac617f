// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and TextureFormat (Unity engine): a Texture2D is a real pixel
// buffer (SetPixel, PNG encode and decode); reading the screen gives black because nothing is rendered.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, RGB565 = 7, R16 = 9, DXT1 = 10, RHalf = 15, RGHalf = 16, RFloat = 18, RGFloat = 19 }

    public class Texture : Object
    {
        [SerializeField] internal int m_Width;
        [SerializeField] internal int m_Height;

        internal Texture() { }
        public int width => m_Width;
        public int height => m_Height;
    }

    public class Texture2D : Texture
    {
        [SerializeField] TextureFormat m_Format = TextureFormat.RGBA32;
        [SerializeField] Color[] m_Pixels;

        // A blank placeholder (what the asset loader makes): 4x4, fully transparent.
        internal Texture2D() : this(4, 4) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("Texture dimensions must be positive");
            m_Width = width; m_Height = height; m_Format = textureFormat;
            m_Pixels = new Color[width * height];
            if (!HasAlpha) for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i].a = 1f;
        }

        bool HasAlpha => m_Format != TextureFormat.RGB24 && m_Format != TextureFormat.RGB565 && m_Format != TextureFormat.DXT1
            && m_Format != TextureFormat.R16 && m_Format != TextureFormat.RHalf && m_Format != TextureFormat.RFloat
            && m_Format != TextureFormat.RGHalf && m_Format != TextureFormat.RGFloat;

        // Stored as the format keeps it: 0..1 channels, alpha 1 when the format has none.
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = new Color(Mathf.Clamp01(color.r), Mathf.Clamp01(color.g), Mathf.Clamp01(color.b), HasAlpha ? Mathf.Clamp01(color.a) : 1f);
        }

        // Copies from the active render target; nothing is rendered, so the area becomes opaque black.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f, 1f));
        }

        public void Apply() { }

        public byte[] EncodeToPNG() { return StandIn.Png.Encode(m_Pixels, m_Width, m_Height, HasAlpha); }

        // Reads a PNG (8-bit grey, RGB, RGBA, grey+alpha) and takes its size; anything else returns false.
        public bool LoadImage(byte[] data)
        {
            if (!StandIn.Png.TryDecode(data, out var pixels, out int w, out int h, out bool alpha)) return false;
            m_Width = w; m_Height = h; m_Pixels = pixels;
            m_Format = alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        internal RenderTexture() : this(256, 256, 0) { }
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
    }
}
