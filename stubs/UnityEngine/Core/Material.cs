// Stand-in for Unity's Material and Shader: named shaders with their property lists, and materials that
// keep property values (colours, floats, textures, vectors) in dictionaries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
        private static readonly HashSet<string> _globalKeywords = new HashSet<string>();

        private static readonly string[] StandardProperties =
        {
            "_Color", "_MainTex", "_Cutoff", "_Glossiness", "_GlossMapScale", "_SmoothnessTextureChannel",
            "_Metallic", "_MetallicGlossMap", "_SpecularHighlights", "_GlossyReflections", "_BumpScale",
            "_BumpMap", "_Parallax", "_ParallaxMap", "_OcclusionStrength", "_OcclusionMap", "_EmissionColor",
            "_EmissionMap", "_DetailMask", "_DetailAlbedoMap", "_DetailNormalMapScale", "_DetailNormalMap",
            "_UVSec", "_Mode", "_SrcBlend", "_DstBlend", "_ZWrite"
        };

        private static readonly string[] StandardSpecularProperties =
        {
            "_Color", "_MainTex", "_Cutoff", "_Glossiness", "_GlossMapScale", "_SmoothnessTextureChannel",
            "_SpecColor", "_SpecGlossMap", "_SpecularHighlights", "_GlossyReflections", "_BumpScale",
            "_BumpMap", "_Parallax", "_ParallaxMap", "_OcclusionStrength", "_OcclusionMap", "_EmissionColor",
            "_EmissionMap", "_DetailMask", "_DetailAlbedoMap", "_DetailNormalMapScale", "_DetailNormalMap",
            "_UVSec", "_Mode", "_SrcBlend", "_DstBlend", "_ZWrite"
        };

        // The shaders a player build holds: name -> (render queue, properties).
        private static readonly Dictionary<string, KeyValuePair<int, string[]>> BuiltIn = new Dictionary<string, KeyValuePair<int, string[]>>
        {
            { "Standard", new KeyValuePair<int, string[]>(2000, StandardProperties) },
            { "Standard (Specular setup)", new KeyValuePair<int, string[]>(2000, StandardSpecularProperties) },
            { "Legacy Shaders/Diffuse", new KeyValuePair<int, string[]>(2000, new[] { "_Color", "_MainTex" }) },
            { "Legacy Shaders/Bumped Diffuse", new KeyValuePair<int, string[]>(2000, new[] { "_Color", "_MainTex", "_BumpMap" }) },
            { "Legacy Shaders/Transparent/Diffuse", new KeyValuePair<int, string[]>(3000, new[] { "_Color", "_MainTex" }) },
            { "Legacy Shaders/Transparent/Bumped Diffuse", new KeyValuePair<int, string[]>(3000, new[] { "_Color", "_MainTex", "_BumpMap" }) },
            { "Unlit/Texture", new KeyValuePair<int, string[]>(2000, new[] { "_MainTex" }) },
            { "Unlit/Color", new KeyValuePair<int, string[]>(2000, new[] { "_Color" }) },
            { "Unlit/Transparent", new KeyValuePair<int, string[]>(3000, new[] { "_MainTex" }) },
            { "Colored Specular Decal", new KeyValuePair<int, string[]>(2000, new[] { "_Color", "_MainTex", "_SpecColor", "_SpecGlossMap", "_Glossiness", "_Decal" }) },
            { "UI/Default", new KeyValuePair<int, string[]>(3000, new[] { "_Color", "_MainTex", "_Stencil", "_StencilComp", "_StencilOp", "_StencilReadMask", "_StencilWriteMask", "_ColorMask" }) },
            { "Sprites/Default", new KeyValuePair<int, string[]>(3000, new[] { "_Color", "_MainTex" }) }
        };

        private string[] _properties = new string[0];

        private Shader()
        {
        }

        public int renderQueue { get; private set; }

        internal bool HasProperty(string propertyName)
        {
            return Array.IndexOf(_properties, propertyName) >= 0;
        }

        // Returns the built-in shader of that name, or null when the build does not hold it.
        public static Shader Find(string name)
        {
            if (name == null || !BuiltIn.ContainsKey(name)) { return null; }
            return Named(name);
        }

        // A shader object of any name (as a material loaded from an asset bundle carries); stand-in only.
        internal static Shader Named(string name)
        {
            lock (_shaders)
            {
                Shader shader;
                if (_shaders.TryGetValue(name, out shader)) { return shader; }
                shader = new Shader();
                shader.name = name;
                KeyValuePair<int, string[]> info;
                if (BuiltIn.TryGetValue(name, out info))
                {
                    shader.renderQueue = info.Key;
                    shader._properties = info.Value;
                }
                else
                {
                    shader.renderQueue = 2000;
                    shader._properties = new[] { "_Color", "_MainTex" };
                }
                _shaders[name] = shader;
                return shader;
            }
        }

        public static void EnableKeyword(string keyword) { _globalKeywords.Add(keyword); }
    }

    public sealed class Material : Object
    {
        private Shader _shader;
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        private Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();
        private HashSet<string> _keywords = new HashSet<string>();
        private int _renderQueue = -1;

        public Material(Shader shader)
        {
            _shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            CopyPropertiesFromMaterial(source);
            _shader = source._shader;
            _renderQueue = source._renderQueue;
            name = source.name;
        }

        public Shader shader
        {
            get { return _shader; }
            set { _shader = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public int renderQueue
        {
            get { return _renderQueue >= 0 ? _renderQueue : _shader != null ? _shader.renderQueue : 2000; }
            set { _renderQueue = value; }
        }

        public bool HasProperty(string propertyName)
        {
            if (_shader != null && _shader.HasProperty(propertyName)) { return true; }
            return _colors.ContainsKey(propertyName) && _shader == null;
        }

        public void SetColor(string propertyName, Color value) { _colors[propertyName] = value; }

        public Color GetColor(string propertyName)
        {
            Color value;
            if (_colors.TryGetValue(propertyName, out value)) { return value; }
            Vector4 v;
            if (_vectors.TryGetValue(propertyName, out v)) { return v; }
            // Here a colour that was never set reads as white for _Color and _SpecColor and as
            // clear for any other name. In Unity, an unset property holds the default its shader
            // declares.
            return propertyName == "_Color" || propertyName == "_SpecColor" ? Color.white : Color.clear;
        }

        public void SetFloat(string propertyName, float value) { _floats[propertyName] = value; }

        public float GetFloat(string propertyName)
        {
            float value;
            // Here a float that was never set reads as 0. In Unity, a material starts with its
            // shader's declared defaults, so Standard's _Glossiness reads 0.5 before any SetFloat.
            return _floats.TryGetValue(propertyName, out value) ? value : 0f;
        }

        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }

        public void SetVector(string propertyName, Vector4 value) { _vectors[propertyName] = value; }

        public Vector4 GetVector(string propertyName)
        {
            Vector4 value;
            if (_vectors.TryGetValue(propertyName, out value)) { return value; }
            Color c;
            return _colors.TryGetValue(propertyName, out c) ? (Vector4)c : Vector4.zero;
        }

        public void SetTexture(string propertyName, Texture value) { _textures[propertyName] = value; }

        public Texture GetTexture(string propertyName)
        {
            Texture value;
            return _textures.TryGetValue(propertyName, out value) ? value : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 value) { _offsets[propertyName] = value; }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 value;
            return _offsets.TryGetValue(propertyName, out value) ? value : Vector2.zero;
        }

        public void SetTextureScale(string propertyName, Vector2 value) { _scales[propertyName] = value; }

        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 value;
            return _scales.TryGetValue(propertyName, out value) ? value : Vector2.one;
        }

        public void EnableKeyword(string keyword) { _keywords.Add(keyword); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            _colors = new Dictionary<string, Color>(mat._colors);
            _floats = new Dictionary<string, float>(mat._floats);
            _vectors = new Dictionary<string, Vector4>(mat._vectors);
            _textures = new Dictionary<string, Texture>(mat._textures);
            _offsets = new Dictionary<string, Vector2>(mat._offsets);
            _scales = new Dictionary<string, Vector2>(mat._scales);
            _keywords = new HashSet<string>(mat._keywords);
        }

        public void Lerp(Material start, Material end, float t)
        {
            foreach (string key in start._colors.Keys)
            {
                _colors[key] = Color.Lerp(start.GetColor(key), end.GetColor(key), t);
            }
            foreach (string key in start._floats.Keys)
            {
                _floats[key] = Mathf.Lerp(start.GetFloat(key), end.GetFloat(key), t);
            }
        }

        internal override Object CloneAsset()
        {
            return new Material(this);
        }
    }
}
