// Stand-in for the Unity engine: Texture and Texture2D (the size a PNG or JPEG load reads). Renders nothing.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        private Texture2D() { }

        /// <summary>Takes the size from a PNG or JPEG header; anything else leaves Unity's 8x8 error image and returns false.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only width and height change here, and the stub keeps no pixels, whereas Unity
            // replaces the texture's contents with the decoded image.
            if (ReadSize(data, out int w, out int h))
            {
                width = w;
                height = h;
                return true;
            }
            width = height = 8;
            return false;
        }

        private static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++)
                v = (v << 8) | d[at + i];
            return v;
        }

        private static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24)
                return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = BigEndian(d, 16, 4);
                h = BigEndian(d, 20, 4);
                return true;
            }
            if (d[0] != 0xFF || d[1] != 0xD8)
                return false;
            for (int i = 2; i + 9 < d.Length && d[i] == 0xFF; i += 2 + BigEndian(d, i + 2, 2))
            {
                byte m = d[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    h = BigEndian(d, i + 5, 2);
                    w = BigEndian(d, i + 7, 2);
                    return true;
                }
            }
            return false;
        }
    }
}
