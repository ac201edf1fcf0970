// Stands in for Unity's textures and sprites: Texture2D holds real RGBA pixels (row 0 at the bottom), PNG/JPG through Stb.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        protected int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
        byte[] rgba;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored; no mip levels are kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Init(width, height);
        }

        void Init(int width, int height)
        {
            w = width;
            h = height;
            rgba = new byte[w * h * 4];
            for (int i = 0; i < rgba.Length; i++)
            {
                rgba[i] = 255;
            }
        }

        // decodes PNG/JPG; the texture takes the image's size
        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try
            {
                img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            // Unlike Unity's LoadImage, which can change the texture's format to suit the file,
            // format stays as constructed, so EncodeToPNG still drops alpha on an RGB24 texture.
            w = img.Width;
            h = img.Height;
            rgba = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
            {
                Array.Copy(img.Data, (h - 1 - y) * w * 4, rgba, y * w * 4, w * 4);
            }
            return true;
        }

        // rows top first, as image files keep them
        byte[] FileRows(int comp)
        {
            byte[] o = new byte[w * h * comp];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int s = (y * w + x) * 4, d = ((h - 1 - y) * w + x) * comp;
                    for (int c = 0; c < comp; c++)
                    {
                        o[d + c] = rgba[s + c];
                    }
                }
            }
            return o;
        }

        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            using (MemoryStream ms = new MemoryStream())
            {
                new ImageWriter().WritePng(FileRows(alpha ? 4 : 3), w, h, alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
                return ms.ToArray();
            }
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new ImageWriter().WriteJpg(FileRows(3), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
                return ms.ToArray();
            }
        }

        public Color GetPixel(int x, int y)
        {
            x = Math.Clamp(x, 0, w - 1);
            y = Math.Clamp(y, 0, h - 1);
            int i = (y * w + x) * 4;
            return new Color(rgba[i] / 255f, rgba[i + 1] / 255f, rgba[i + 2] / 255f, rgba[i + 3] / 255f);
        }

        public void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= w || y >= h)
            {
                return;
            }
            int i = (y * w + x) * 4;
            rgba[i] = ToByte(c.r);
            rgba[i + 1] = ToByte(c.g);
            rgba[i + 2] = ToByte(c.b);
            rgba[i + 3] = format == TextureFormat.RGB24 ? (byte)255 : ToByte(c.a);
        }

        static byte ToByte(float f)
        {
            return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);
        }

        public Color[] GetPixels()
        {
            return GetPixels(0, 0, w, h);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] o = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    o[j * blockWidth + i] = GetPixel(x + i, y + j);
                }
            }
            return o;
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, w, h, colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
                }
            }
        }

        /// <summary>
        /// Pixels are read straight from rgba, so there is nothing to upload; Unity's Apply copies
        /// changes to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null)
            {
                return null;
            }
            if (rect.x < 0 || rect.y < 0 || rect.width <= 0 || rect.height <= 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
            }
            // Only the texture is kept: rect is just checked and pivot and pixelsPerUnit are
            // ignored, so the sprite always spans the whole texture, unlike Unity's.
            return new Sprite { texture = texture, name = texture.name };
        }
    }
}
