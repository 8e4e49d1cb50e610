// Stand-in for the Unity engine: UI graphics (Graphic, Text, Image) keeping what the code sets. Renders nothing.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        /// <summary>Average glyph width and line height of the default font, in units of the font size.</summary>
        private const float GlyphWidth = 0.5f, LineHeight = 1.15f;

        private string _text = "";

        public string text { get => _text; set => _text = value ?? ""; }
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public bool resizeTextForBestFit;

        /// <summary>The height the text takes when wrapped to the rect's width.</summary>
        public float preferredHeight
        {
            get
            {
                float width = rectTransform.rect.width;
                int lines = 0;
                foreach (string line in text.Split('\n'))
                    lines += width > 0 ? Math.Max(1, (int)Math.Ceiling(line.Length * fontSize * GlyphWidth / width)) : 1;
                return lines * fontSize * LineHeight;
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        /// <summary>Sizes the rect to the sprite's pixels (at the canvas's 100 pixels per unit).</summary>
        public void SetNativeSize()
        {
            if (sprite != null)
                rectTransform.sizeDelta = sprite.rect.size * (100f / sprite.pixelsPerUnit);
        }
    }
}
