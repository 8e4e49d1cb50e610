// Stand-in for the Unity engine: renderers, materials, shaders, render settings, gizmos and immediate-mode GUI, keeping what the code sets. Renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;
        private bool _instanced;

        public bool enabled = true;
        public int sortingOrder;

        public Material[] sharedMaterials => new[] { _material };

        public Material sharedMaterial
        {
            get => _material;
            set
            {
                _material = value;
                _instanced = false;
            }
        }

        /// <summary>This renderer's own copy of its material, made at the first read, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!_instanced && sharedMaterial != null)
                {
                    // The copy keeps the source's name, while Unity's per-renderer material
                    // instance adds " (Instance)" to the name.
                    sharedMaterial = new Material(sharedMaterial);
                    _instanced = true;
                }
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;

        public void Clear() { }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Shader shader;

        private Material() { }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _properties = new Dictionary<string, object>(source._properties);
        }

        public Color color { get => _properties.TryGetValue("_Color", out object c) ? (Color)c : Color.white; set => _properties["_Color"] = value; }
        public Texture mainTexture { get => _properties.TryGetValue("_MainTex", out object t) ? (Texture)t : null; set => _properties["_MainTex"] = value; }

        public void SetFloat(string name, float value) => _properties[name] = value;
        public void SetTextureScale(string name, Vector2 value) => _properties[name + "_Scale"] = value;
        public void SetTextureOffset(string name, Vector2 value) => _properties[name + "_Offset"] = value;
    }

    /// <summary>
    /// Find never gives null in this stub, while Unity's Shader.Find gives null for a name it
    /// cannot find.
    /// </summary>
    public sealed class Shader : Object
    {
        /// <summary>The shader of that name (every shader the code names is in the build).</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class GUILayout
    {
        public static Vector2 BeginScrollView(Vector2 scrollPosition) => scrollPosition;
        public static void EndScrollView() { }
        /// <summary>
        /// This stub never reports a click, while Unity returns true in the frame the button is
        /// clicked.
        /// </summary>
        public static bool Button(string text) => false;
    }
}
