// Stand-in for the Unity engine: TextMesh, keeping what the code sets. Renders nothing.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        private string _text = "";

        public string text { get => _text; set => _text = value ?? ""; }
        public float characterSize = 1f;
    }
}
