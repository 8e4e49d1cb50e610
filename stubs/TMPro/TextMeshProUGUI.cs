// Stand-in for TextMesh Pro: the UI text component, keeping what the code sets. Renders nothing.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        private string _text = "";

        public string text { get => _text; set => _text = value ?? ""; }
        public float fontSize = 36f;
    }
}
