// Stand-in for the Unity engine's textures (UnityEngine.Texture2D, RenderTexture, Graphics, Sprite): pixels kept in memory.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;
        internal Color32[] m_pixels = new Color32[0];

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
        public FilterMode filterMode { get; set; }

        internal void Allocate(int w, int h, Color32 fill)
        {
            m_width = Math.Max(0, w);
            m_height = Math.Max(0, h);
            m_pixels = new Color32[m_width * m_height];
            for (int i = 0; i < m_pixels.Length; i++)
            {
                m_pixels[i] = fill;
            }
        }

        internal int Index(int x, int y)
        {
            return Mathf.Clamp(y, 0, m_height - 1) * m_width + Mathf.Clamp(x, 0, m_width - 1);
        }
    }

    public class Texture2D : Texture
    {
        private readonly bool m_hasAlpha;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// Unlike Unity, which builds mipmap levels when mipChain is true, this stub ignores
        /// mipChain and keeps only one level of pixels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_hasAlpha = textureFormat != TextureFormat.RGB24;
            Allocate(width, height, new Color32(0, 0, 0, (byte)(m_hasAlpha ? 0 : 255)));
        }

        #region Pixels
        public void SetPixel(int x, int y, Color color)
        {
            if (m_pixels.Length > 0)
            {
                m_pixels[Index(x, y)] = Fit(color);
            }
        }

        private Color32 Fit(Color32 c)
        {
            if (!m_hasAlpha)
            {
                c.a = 255;
            }
            return c;
        }

        /// <summary>Copies a block of RenderTexture.active (or of a blank black screen) to destX, destY.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture src = RenderTexture.active;
            int sw = src ? src.width : Screen.width;
            int sh = src ? src.height : Screen.height;
            int sx0 = (int)source.x, sy0 = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = sx0 + x, sy = sy0 + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= sw || sy >= sh || dx < 0 || dy < 0 || dx >= m_width || dy >= m_height)
                    {
                        continue;
                    }
                    m_pixels[dy * m_width + dx] = Fit(src ? src.m_pixels[sy * sw + sx] : new Color32(0, 0, 0, 255));
                }
            }
        }

        /// <summary>
        /// Does nothing here, whereas Unity's Apply uploads the changed pixels to the GPU; in this
        /// stub, SetPixel and ReadPixels already write the pixels that are kept.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            return PngWriter.Encode(m_width, m_height, (Color32[])m_pixels.Clone());
        }
        #endregion

        #region PNG reading
        /// <summary>Reads a PNG (8-bit, not interlaced; other kinds give a blank texture of their size).</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG data passes this check, so JPG data gives false here, while Unity's
            // LoadImage also reads JPG.
            if (data == null || data.Length < 33 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
            {
                return false;
            }
            int w = 0, h = 0, depth = 0, type = 0, interlace = 0;
            MemoryStream idat = new MemoryStream();
            for (int pos = 8; pos + 8 <= data.Length;)
            {
                int len = BigEndian(data, pos);
                string kind = Encoding.ASCII.GetString(data, pos + 4, 4);
                if (kind == "IHDR")
                {
                    w = BigEndian(data, pos + 8);
                    h = BigEndian(data, pos + 12);
                    depth = data[pos + 16];
                    type = data[pos + 17];
                    interlace = data[pos + 20];
                }
                else if (kind == "IDAT")
                {
                    idat.Write(data, pos + 8, Math.Min(len, data.Length - pos - 8));
                }
                else if (kind == "IEND")
                {
                    break;
                }
                pos += 12 + len;
            }
            if (w <= 0 || h <= 0)
            {
                return false;
            }
            Allocate(w, h, new Color32(0, 0, 0, 255));
            int channels = type == 0 ? 1 : type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (depth != 8 || interlace != 0 || channels == 0)
            {
                return true;
            }
            try
            {
                idat.Position = 0;
                MemoryStream raw = new MemoryStream();
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    z.CopyTo(raw);
                }
                Unfilter(raw.ToArray(), channels);
            }
            catch (Exception)
            {
                Allocate(w, h, new Color32(0, 0, 0, 255));
            }
            return true;
        }

        private void Unfilter(byte[] raw, int channels)
        {
            int stride = m_width * channels;
            byte[] prev = new byte[stride], cur = new byte[stride];
            for (int y = 0; y < m_height; y++)
            {
                int filter = raw[y * (stride + 1)];
                Buffer.BlockCopy(raw, y * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int p = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
                    cur[i] = (byte)(cur[i] + p);
                }
                int row = (m_height - 1 - y) * m_width;
                for (int x = 0; x < m_width; x++)
                {
                    int i = x * channels;
                    byte r = cur[i];
                    byte g = channels >= 3 ? cur[i + 1] : r;
                    byte bl = channels >= 3 ? cur[i + 2] : r;
                    byte al = channels == 4 ? cur[i + 3] : channels == 2 ? cur[i + 1] : (byte)255;
                    m_pixels[row + x] = new Color32(r, g, bl, al);
                }
                byte[] t = prev;
                prev = cur;
                cur = t;
            }
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static int BigEndian(byte[] d, int i)
        {
            return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
        }
        #endregion
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height, new Color32(0, 0, 0, 0));
        }

        public static RenderTexture active { get; set; }

        /// <summary>
        /// Unity hands out textures from a reusable pool, but here every call makes a new texture,
        /// so ReleaseTemporary below has nothing to give back.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public static class Graphics
    {
        /// <summary>Copies source into dest, scaled by nearest pixel; a null dest is the screen (nothing kept).</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (!dest || !source || source.width == 0 || source.height == 0)
            {
                return;
            }
            for (int y = 0; y < dest.height; y++)
            {
                for (int x = 0; x < dest.width; x++)
                {
                    dest.m_pixels[y * dest.width + x] = source.m_pixels[source.Index(x * source.width / dest.width, y * source.height / dest.height)];
                }
            }
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = pivot;
            return s;
        }
    }
}
