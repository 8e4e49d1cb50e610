// Stand-in for the Unity engine: TextAsset (a file under Resources). Renders nothing.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { bytes = Encoding.UTF8.GetBytes(text); }

        public byte[] bytes { get; internal set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public override string ToString() => text;
    }
}
