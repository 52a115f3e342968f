// Stand-in for the Unity engine's Texture2D: real pixel data (RGBA, 8 bits a channel, row 0 at the
// bottom as in the engine), decoded from PNG/JPG with StbImageSharp and encoded with
// StbImageWriteSharp. Nothing is uploaded to a GPU; Apply only marks the pixels as applied.
using System;
using System.IO;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        // RGBA bytes, width * height * 4, bottom row first.
        private byte[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored and only the full-size level is kept, whereas Unity allocates the
        /// mip levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.format = textureFormat;
            Allocate(width, height);
        }

        public TextureFormat format { get; private set; }

        public override int width { get => base.width; set => throw new NotSupportedException("Texture2D width cannot be set."); }
        public override int height { get => base.height; set => throw new NotSupportedException("Texture2D height cannot be set."); }

        private void Allocate(int w, int h)
        {
            if (w < 0 || h < 0) throw new ArgumentException("Texture dimensions cannot be negative.");
            base.width = w;
            base.height = h;
            pixels = new byte[w * h * 4];
        }

        public void Apply() { }

        public Color GetPixel(int x, int y)
        {
            x = Wrap(x, width);
            y = Wrap(y, height);
            int i = (y * width + x) * 4;
            return new Color(pixels[i] / 255f, pixels[i + 1] / 255f, pixels[i + 2] / 255f, pixels[i + 3] / 255f);
        }

        public void SetPixel(int x, int y, Color color)
        {
            // Writes outside the texture are dropped, unlike Unity, which clamps or repeats the
            // coordinates by wrapMode; GetPixel does wrap here.
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            int i = (y * width + x) * 4;
            pixels[i] = ToByte(color.r);
            pixels[i + 1] = ToByte(color.g);
            pixels[i + 2] = ToByte(color.b);
            pixels[i + 3] = ToByte(color.a);
        }

        // Bilinear sample at normalised coordinates, texel centres at (i + 0.5) / size, edges
        // following wrapMode, as the engine samples.
        public Color GetPixelBilinear(float u, float v)
        {
            if (width == 0 || height == 0) return new Color(0, 0, 0, 0);
            float x = u * width - 0.5f;
            float y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            float fx = x - x0;
            float fy = y - y0;
            Color c00 = GetPixel(x0, y0), c10 = GetPixel(x0 + 1, y0);
            Color c01 = GetPixel(x0, y0 + 1), c11 = GetPixel(x0 + 1, y0 + 1);
            return Color.Lerp(Color.Lerp(c00, c10, fx), Color.Lerp(c01, c11, fx), fy);
        }

        // Reads from RenderTexture.active (the screen when null) into this texture at (destX,
        // destY). Nothing is ever drawn here, so what is read is blank: opaque black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            // source.x, source.y and recalculateMipMaps are not read. Only the rect's size decides
            // how many black pixels are written, and pixels past this texture's edge are dropped
            // by SetPixel.
            int w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    SetPixel(destX + x, destY + y, new Color(0, 0, 0, 1));
        }

        // Decodes PNG or JPG bytes into this texture, replacing its size and format. On bytes
        // that are no image the engine returns false and leaves an 8x8 placeholder; so does this.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            // markNonReadable is ignored, so the pixels stay readable, unlike Unity, which frees
            // their CPU copy when it is true.
            StbImageSharp.ImageResult image = null;
            if (data != null && data.Length > 0)
            {
                try
                {
                    image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                }
                catch (Exception)
                {
                    image = null;
                }
            }
            if (image == null)
            {
                format = TextureFormat.RGBA32;
                Allocate(8, 8);
                for (int i = 0; i < 64; i++) { pixels[i * 4] = 255; pixels[i * 4 + 3] = 255; }
                return false;
            }
            bool hasAlpha = image.SourceComp == StbImageSharp.ColorComponents.RedGreenBlueAlpha
                || image.SourceComp == StbImageSharp.ColorComponents.GreyAlpha;
            format = hasAlpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            base.width = image.Width;
            base.height = image.Height;
            pixels = FlipRows(image.Data, image.Width, image.Height, 4);
            return true;
        }

        public byte[] EncodeToPNG()
        {
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(FlipRows(pixels, width, height, 4), width, height,
                    StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int quality)
        {
            var rgb = new byte[width * height * 3];
            for (int i = 0; i < width * height; i++)
            {
                rgb[i * 3] = pixels[i * 4];
                rgb[i * 3 + 1] = pixels[i * 4 + 1];
                rgb[i * 3 + 2] = pixels[i * 4 + 2];
            }
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(FlipRows(rgb, width, height, 3), width, height,
                    StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, Math.Max(1, Math.Min(100, quality)));
                return stream.ToArray();
            }
        }

        internal void CopyPixelsFrom(Texture2D source)
        {
            format = source.format;
            base.width = source.width;
            base.height = source.height;
            pixels = (byte[])source.pixels.Clone();
        }

        private int Wrap(int i, int size)
        {
            switch (wrapMode)
            {
                case TextureWrapMode.Repeat:
                    i %= size;
                    return i < 0 ? i + size : i;
                case TextureWrapMode.Mirror:
                {
                    int period = size * 2;
                    i %= period;
                    if (i < 0) i += period;
                    return i < size ? i : period - 1 - i;
                }
                default:
                    return i < 0 ? 0 : (i >= size ? size - 1 : i);
            }
        }

        private static byte ToByte(float f)
        {
            return (byte)Math.Round(Math.Max(0f, Math.Min(1f, f)) * 255f);
        }

        private static byte[] FlipRows(byte[] source, int w, int h, int channels)
        {
            var result = new byte[w * h * channels];
            int stride = w * channels;
            for (int y = 0; y < h; y++)
                Buffer.BlockCopy(source, y * stride, result, (h - 1 - y) * stride, stride);
            return result;
        }
    }
}
