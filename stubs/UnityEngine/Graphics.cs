// Stand-in for the Unity engine (UnityEngine): cameras, materials, renderers, sprites and textures,
// kept as data (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // This takes the object found by the MainCamera tag and returns its Camera without
                // checking that the camera is enabled. Unity gives the first enabled camera with
                // that tag.
                var g = GameObject.FindGameObjectWithTag("MainCamera");
                return g == null ? null : g.GetComponent<Camera>();
            }
        }
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public RenderTexture targetTexture;

    }

    public class Shader : Object
    {
        /// <summary>
        /// This always returns a new Shader with the given name, even for a name no shader has,
        /// where Unity returns null.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();
        public Shader shader;
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; shader = source.shader; values = new Dictionary<string, object>(source.values); }
        T Get<T>(string key) => values.TryGetValue(key, out var v) && v is T t ? t : default;
        public Color color { get => values.ContainsKey("_Color") ? Get<Color>("_Color") : Color.white; set => values["_Color"] = value; }
        public Texture mainTexture { get => Get<Texture>("_MainTex"); set => values["_MainTex"] = value; }
        public float GetFloat(string name) => Get<float>(name);
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
        public Vector4 GetVector(string name) => Get<Vector4>(name);
        public void SetVector(string name, Vector4 value) => values[name] = value;
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public Vector4 GetVector(string name) => values.TryGetValue(name, out var v) && v is Vector4 f ? f : default;
        public void Clear() => values.Clear();
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        Material shared;
        bool ownCopy;
        internal MaterialPropertyBlock block = new MaterialPropertyBlock();
        public Material sharedMaterial { get => shared; set { shared = value; ownCopy = false; } }
        /// <summary>Gives this renderer its own copy of its material on first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!ownCopy && shared != null) { shared = new Material(shared) { name = shared.name + " (Instance)" }; ownCopy = true; }
                return shared;
            }
            set { shared = value; ownCopy = false; }
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block = new MaterialPropertyBlock();
            foreach (var kv in properties.values) block.values[kv.Key] = kv.Value;
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.values.Clear();
            foreach (var kv in block.values) dest.values[kv.Key] = kv.Value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
            }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1 }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
    }

}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> values = new System.Collections.Generic.Dictionary<string, float>();
        /// <summary>
        /// This stores any name and always returns true, and GetFloat finds only names set here.
        /// Unity returns false for a name that is not an exposed parameter of the mixer.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
