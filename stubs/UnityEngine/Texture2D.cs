// Stand-in for the Unity engine: UnityEngine.Texture2D. Keeps the image bytes it is given and reads
// the size from a PNG or JPEG header; it decodes no pixels.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        [SerializeField] TextureFormat m_Format = TextureFormat.RGBA32;
        internal byte[] m_ImageData;

        // For the core's reflection (Activator) only; Unity has no parameterless constructor.
        Texture2D() : this(100, 100) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            m_Format = textureFormat;
        }

        // True for non-empty data; the size is taken from a PNG IHDR or JPEG SOF header if there is one.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
                return false;
            m_ImageData = (byte[])data.Clone();
            int w, h;
            if (ReadPngSize(data, out w, out h) || ReadJpegSize(data, out w, out h))
            {
                m_Width = w;
                m_Height = h;
            }
            return true;
        }

        static bool ReadPngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (d.Length < 24)
                return false;
            for (int i = 0; i < sig.Length; i++)
                if (d[i] != sig[i])
                    return false;
            if (d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R')
                return false;
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return true;
        }

        static bool ReadJpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
                return false;
            int p = 2;
            while (p + 3 < d.Length)
            {
                if (d[p] != 0xFF) { p++; continue; }
                int marker = d[p + 1];
                if (marker == 0xFF) { p++; continue; }
                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD9)) { p += 2; continue; }
                int len = (d[p + 2] << 8) | d[p + 3];
                bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (sof)
                {
                    if (p + 8 >= d.Length)
                        return false;
                    h = (d[p + 5] << 8) | d[p + 6];
                    w = (d[p + 7] << 8) | d[p + 8];
                    return true;
                }
                if (marker == 0xDA)
                    return false; // image data starts before any frame header
                p += 2 + len;
            }
            return false;
        }
    }
}
