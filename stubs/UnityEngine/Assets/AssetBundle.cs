// Stand-in for Unity's AssetBundle, in the stand-in's own format (real bundles are an editor
// output): bytes starting with the PNG signature are a bundle whose only asset is that Texture2D;
// otherwise UTF-8 JSON of a node is a bundle whose only asset is a model prefab GameObject:
//   { "name", "position": [x,y,z], "rotation": [ex,ey,ez], "scale": [x,y,z],
//     "mesh": { "name", "center": [x,y,z], "size": [x,y,z] },
//     "materials": [ { "name", "shader", "color": [r,g,b,a] } ],
//     "animations": [ { "name", "length" } ], "children": [ node, ... ] }
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
    /// <summary>
    /// Holds exactly one asset, unlike a Unity bundle, which can hold many; so LoadAllAssets
    /// returns at most one object and GetAllAssetNames at most one name.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        private Object _mainAsset;
        private bool _isUnloaded;

        private AssetBundle()
        {
        }

        public Object mainAsset
        {
            get { return _isUnloaded ? null : _mainAsset; }
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return FromData(binary, "bundle");
        }

        /// <summary>
        /// The crc is ignored here, while Unity checks the data against a nonzero crc and fails the
        /// load on a mismatch.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
        {
            // A PNG bundle loaded through either overload gets its texture named "bundle", so
            // LoadAsset finds it only by that name, while Unity keeps each asset's own name.
            return FromData(binary, "bundle");
        }

        /// <summary>
        /// Whether the bytes are in the stand-in's bundle format (a PNG or a JSON object).
        /// </summary>
        public static bool LooksLikeBundle(byte[] data)
        {
            if (Texture2D.IsPng(data))
            {
                return true;
            }
            if (data == null)
            {
                return false;
            }
            foreach (byte value in data)
            {
                if (value == ' ' || value == '\t' || value == '\r' || value == '\n' || value == 0xEF || value == 0xBB || value == 0xBF)
                {
                    continue;
                }
                return value == '{';
            }
            return false;
        }

        /// <summary>
        /// Reads a bundle; a texture bundle's asset is named after the source (file name without
        /// extension). Null when the data is in neither form.
        /// </summary>
        public static AssetBundle FromData(byte[] data, string sourceName)
        {
            if (Texture2D.IsPng(data))
            {
                var texture = new Texture2D(2, 2);
                if (!texture.LoadImage(data))
                {
                    return null;
                }
                texture.name = sourceName;
                return new AssetBundle { name = sourceName, _mainAsset = texture };
            }
            if (!LooksLikeBundle(data))
            {
                return null;
            }
            JObject node;
            try
            {
                node = JObject.Parse(Encoding.UTF8.GetString(data).TrimStart('\uFEFF'));
            }
            catch (Exception exception)
            {
                Debug.LogError("Asset bundle '" + sourceName + "' has invalid JSON: " + exception.Message);
                return null;
            }
            GameObject prefab = BuildNode(node, null);
            return new AssetBundle { name = sourceName, _mainAsset = prefab };
        }

        private static GameObject BuildNode(JObject node, Transform parent)
        {
            var go = new GameObject((string)node["name"] ?? "Node");
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            else
            {
                // Out of the live scene before any component is added.
                Engine.MakePrefab(go);
            }
            go.transform.localPosition = ReadVector3(node["position"], Vector3.zero);
            go.transform.localRotation = Quaternion.Euler(ReadVector3(node["rotation"], Vector3.zero));
            go.transform.localScale = ReadVector3(node["scale"], Vector3.one);

            var meshNode = node["mesh"] as JObject;
            if (meshNode != null)
            {
                var mesh = new Mesh();
                mesh.name = (string)meshNode["name"] ?? go.name;
                mesh.bounds = new Bounds(ReadVector3(meshNode["center"], Vector3.zero), ReadVector3(meshNode["size"], Vector3.one));
                go.AddComponent<MeshFilter>().sharedMesh = mesh;
                go.AddComponent<MeshRenderer>();
            }

            var materialNodes = node["materials"] as JArray;
            if (materialNodes != null)
            {
                MeshRenderer renderer = go.GetComponent<MeshRenderer>();
                if (renderer == null)
                {
                    renderer = go.AddComponent<MeshRenderer>();
                }
                var materials = new List<Material>();
                foreach (JObject materialNode in materialNodes.OfType<JObject>())
                {
                    var material = new Material(Shader.Find((string)materialNode["shader"] ?? "Standard"));
                    material.name = (string)materialNode["name"] ?? "Material";
                    JToken color = materialNode["color"];
                    if (color is JArray)
                    {
                        material.color = ReadColor(color);
                    }
                    materials.Add(material);
                }
                renderer.sharedMaterials = materials.ToArray();
            }

            var animationNodes = node["animations"] as JArray;
            if (animationNodes != null && animationNodes.Count > 0)
            {
                Animation animation = go.AddComponent<Animation>();
                foreach (JObject animationNode in animationNodes.OfType<JObject>())
                {
                    var clip = new AnimationClip();
                    clip.name = (string)animationNode["name"] ?? "animation";
                    clip.length = animationNode["length"] != null ? (float)animationNode["length"] : 1f;
                    animation.AddClip(clip, clip.name);
                    if (animation.clip == null)
                    {
                        animation.clip = clip;
                    }
                }
            }

            var children = node["children"] as JArray;
            if (children != null)
            {
                foreach (JObject child in children.OfType<JObject>())
                {
                    BuildNode(child, go.transform);
                }
            }
            return go;
        }

        private static Vector3 ReadVector3(JToken token, Vector3 fallback)
        {
            var array = token as JArray;
            if (array == null || array.Count < 3)
            {
                return fallback;
            }
            return new Vector3((float)array[0], (float)array[1], (float)array[2]);
        }

        private static Color ReadColor(JToken token)
        {
            var array = (JArray)token;
            float alpha = array.Count > 3 ? (float)array[3] : 1f;
            return new Color(array.Count > 0 ? (float)array[0] : 1f, array.Count > 1 ? (float)array[1] : 1f, array.Count > 2 ? (float)array[2] : 1f, alpha);
        }

        private static bool NameMatches(Object asset, string name)
        {
            if (asset == null || name == null)
            {
                return false;
            }
            string wanted = Path.GetFileNameWithoutExtension(name.Replace('\\', '/'));
            return string.Equals(asset.name, wanted, StringComparison.OrdinalIgnoreCase);
        }

        public bool Contains(string name)
        {
            return NameMatches(mainAsset, name);
        }

        /// <summary>
        /// Gives only the lowercased asset name, while Unity lists each asset by its full
        /// lowercased project path.
        /// </summary>
        public string[] GetAllAssetNames()
        {
            return mainAsset == null ? new string[0] : new[] { mainAsset.name.ToLowerInvariant() };
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public Object LoadAsset(string name, Type type)
        {
            Object asset = mainAsset;
            if (NameMatches(asset, name) && type.IsInstanceOfType(asset))
            {
                return asset;
            }
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public Object[] LoadAllAssets()
        {
            return LoadAllAssets(typeof(Object));
        }

        public Object[] LoadAllAssets(Type type)
        {
            Object asset = mainAsset;
            return asset != null && type.IsInstanceOfType(asset) ? new[] { asset } : new Object[0];
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return LoadAllAssets(typeof(T)).Cast<T>().ToArray();
        }

        /// <summary>
        /// Frees the bundle; with unloadAllLoadedObjects its asset is destroyed too.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (_isUnloaded)
            {
                return;
            }
            _isUnloaded = true;
            if (unloadAllLoadedObjects && _mainAsset != null)
            {
                DestroyImmediate(_mainAsset, true);
            }
            _mainAsset = null;
        }
    }
}
