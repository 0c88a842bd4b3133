// Stand-in for Unity's Texture and Texture2D: real pixels in memory (row 0 at the bottom, as in
// Unity), PNG decoding and encoding through BigGustave. Apply() uploads nothing since nothing is
// drawn.
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12,
        BGRA32 = 14,
        ETC_RGB4 = 34,
        ETC2_RGBA8 = 47
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
        Mirror,
        MirrorOnce
    }

    public abstract class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        private int _width;
        private int _height;
        private Color[] _pixels;
        private TextureFormat _format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored and no mip levels exist, while Unity allocates a mip chain when it
        /// is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            _format = format;
            Allocate(width, height);
        }

        public override int width
        {
            get { return _width; }
            set { throw new NotSupportedException("Texture2D.width is read-only; use Resize"); }
        }

        public override int height
        {
            get { return _height; }
            set { throw new NotSupportedException("Texture2D.height is read-only; use Resize"); }
        }

        public TextureFormat format
        {
            get { return _format; }
        }

        /// <summary>
        /// A new texture starts opaque white.
        /// </summary>
        private void Allocate(int width, int height)
        {
            _width = Math.Max(0, width);
            _height = Math.Max(0, height);
            _pixels = new Color[_width * _height];
            for (int i = 0; i < _pixels.Length; i++)
            {
                _pixels[i] = Color.white;
            }
        }

        public static bool IsPng(byte[] data)
        {
            if (data == null || data.Length < PngSignature.Length)
            {
                return false;
            }
            for (int i = 0; i < PngSignature.Length; i++)
            {
                if (data[i] != PngSignature[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped here, whatever wrapMode says, while Unity
        /// clamps or repeats them according to the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (_width == 0 || _height == 0)
            {
                return Color.clear;
            }
            x = Math.Min(Math.Max(x, 0), _width - 1);
            y = Math.Min(Math.Max(y, 0), _height - 1);
            return _pixels[y * _width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= _width || y >= _height)
            {
                return;
            }
            _pixels[y * _width + x] = color;
        }

        public Color[] GetPixels()
        {
            return (Color[])_pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                for (int column = 0; column < blockWidth; column++)
                {
                    block[row * blockWidth + column] = GetPixel(x + column, y + row);
                }
            }
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < _pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, _pixels, _pixels.Length);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least blockWidth*blockHeight");
            }
            for (int row = 0; row < blockHeight; row++)
            {
                for (int column = 0; column < blockWidth; column++)
                {
                    SetPixel(x + column, y + row, colors[row * blockWidth + column]);
                }
            }
        }

        /// <summary>
        /// Uploads nothing, while Unity copies the pixel changes to the GPU; pixel reads here see
        /// changes at once without Apply.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        /// <summary>
        /// makeNoLongerReadable is ignored, so the pixels stay readable, while Unity frees the CPU
        /// copy and later pixel reads fail.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            _format = format;
            Allocate(width, height);
            return true;
        }

        /// <summary>
        /// Replaces size and pixels with the decoded PNG; false (texture unchanged) when the bytes
        /// are not a PNG image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            return LoadImage(data, false);
        }

        /// <summary>
        /// Only PNG is decoded, while Unity's LoadImage also takes JPG data. markNonReadable is
        /// ignored, so the texture stays readable.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (!IsPng(data))
            {
                return false;
            }
            Png png;
            try
            {
                png = Png.Open(data, (IChunkVisitor)null);
            }
            catch (Exception exception)
            {
                Debug.LogWarning("Texture2D.LoadImage: cannot decode PNG: " + exception.Message);
                return false;
            }
            Allocate(png.Width, png.Height);
            for (int y = 0; y < _height; y++)
            {
                int row = (_height - 1 - y) * _width;
                for (int x = 0; x < _width; x++)
                {
                    Pixel pixel = png.GetPixel(x, y);
                    _pixels[row + x] = new Color(pixel.R / 255f, pixel.G / 255f, pixel.B / 255f, pixel.A / 255f);
                }
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            PngBuilder builder = PngBuilder.Create(Math.Max(1, _width), Math.Max(1, _height), true);
            for (int y = 0; y < _height; y++)
            {
                int row = (_height - 1 - y) * _width;
                for (int x = 0; x < _width; x++)
                {
                    Color color = _pixels[row + x];
                    builder.SetPixel(new Pixel(ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a), false), x, y);
                }
            }
            using (var stream = new MemoryStream())
            {
                builder.Save(stream);
                return stream.ToArray();
            }
        }

        private static byte ToByte(float channel)
        {
            return (byte)Math.Round(Math.Min(Math.Max(channel, 0f), 1f) * 255f);
        }
    }
}
