// Stand-in for Unity's meshes and renderers: Mesh (name, bounds), MeshFilter, Renderer/MeshRenderer/
// SkinnedMeshRenderer (enabled, materials, world-space bounds) and colliders. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Mesh()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            normals = new Vector3[0];
        }

        public Bounds bounds { get; set; }
        public Vector3[] vertices { get; set; }
        /// <summary>
        /// Assigning triangles leaves bounds as they were, unlike Unity, which recalculates bounds
        /// on that assignment.
        /// </summary>
        public int[] triangles { get; set; }
        public Vector2[] uv { get; set; }
        public Vector3[] normals { get; set; }

        /// <summary>
        /// Empties only vertices and triangles and keeps uv and normals, unlike Unity, where Clear
        /// removes all vertex data.
        /// </summary>
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }

        internal static Mesh Primitive(PrimitiveType type)
        {
            Mesh mesh = new Mesh();
            mesh.name = type.ToString();
            // Only name and bounds are set, and the mesh has no vertices or triangles, unlike
            // Unity's built-in primitive meshes.
            switch (type)
            {
                case PrimitiveType.Plane: mesh.bounds = new Bounds(Vector3.zero, new Vector3(10f, 0f, 10f)); break;
                case PrimitiveType.Quad: mesh.bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); break;
                case PrimitiveType.Capsule: mesh.bounds = new Bounds(Vector3.zero, new Vector3(1f, 2f, 1f)); break;
                case PrimitiveType.Cylinder: mesh.bounds = new Bounds(Vector3.zero, new Vector3(1f, 2f, 1f)); break;
                default: mesh.bounds = new Bounds(Vector3.zero, Vector3.one); break;
            }
            return mesh;
        }

        internal override Object CloneAsset()
        {
            Mesh copy = (Mesh)base.CloneAsset();
            copy.vertices = (Vector3[])vertices.Clone();
            copy.triangles = (int[])triangles.Clone();
            return copy;
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh _sharedMesh;

        public Mesh sharedMesh
        {
            get { return _sharedMesh; }
            set { _sharedMesh = value; }
        }

        // Like Unity, reading mesh gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (_sharedMesh == null) { return null; }
                if (!_ownsMesh)
                {
                    Mesh copy = (Mesh)_sharedMesh.CloneAsset();
                    copy.name = _sharedMesh.name + " Instance";
                    _sharedMesh = copy;
                    _ownsMesh = true;
                }
                return _sharedMesh;
            }
            set
            {
                _sharedMesh = value;
                _ownsMesh = true;
            }
        }

        [NoCopy] private bool _ownsMesh;
    }

    public class Renderer : Component
    {
        internal Material[] _materials = new Material[0];
        internal bool _enabled = true;
        [NoCopy] private bool _ownsMaterials;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        /// <summary>
        /// This only checks enabled and active in the hierarchy, while Unity's isVisible reports
        /// whether any camera sees the renderer.
        /// </summary>
        public bool isVisible { get { return _enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                if (_materials.Length == 0) { _materials = new Material[1]; }
                else { _materials = (Material[])_materials.Clone(); }
                _materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // Like Unity, reading material(s) replaces the shared materials with this renderer's own copies.
        public Material material
        {
            get
            {
                MakeOwnMaterials();
                return _materials.Length > 0 ? _materials[0] : null;
            }
            set { sharedMaterial = value; _ownsMaterials = true; }
        }

        public Material[] materials
        {
            get
            {
                MakeOwnMaterials();
                return (Material[])_materials.Clone();
            }
            set { sharedMaterials = value; _ownsMaterials = true; }
        }

        private void MakeOwnMaterials()
        {
            if (_ownsMaterials) { return; }
            _ownsMaterials = true;
            Material[] own = new Material[_materials.Length];
            for (int i = 0; i < own.Length; i++)
            {
                if (_materials[i] == null) { continue; }
                own[i] = new Material(_materials[i]);
                own[i].name = _materials[i].name + " (Instance)";
            }
            _materials = own;
        }

        internal virtual Bounds LocalBounds { get { return new Bounds(); } }

        // The local bounds transformed by the object's world matrix (axis-aligned box of the corners).
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Vector3 min = local.min;
                Vector3 max = local.max;
                Transform t = transform;
                Bounds result = new Bounds(t.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                    result.Encapsulate(t.TransformPoint(corner));
                }
                return result;
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds();
            }
        }
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Bounds localBounds { get; set; }

        internal override Bounds LocalBounds
        {
            get { return sharedMesh != null ? sharedMesh.bounds : localBounds; }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>
        /// Taken from a Renderer on the object, or a zero box at the position, ignoring the
        /// collider's own shape and its enabled flag, unlike Unity, which gives the collider's
        /// world bounds and an empty box when it is disabled.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Renderer r = GetComponent<Renderer>();
                return r != null ? r.bounds : new Bounds(transform.position, Vector3.zero);
            }
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }
}
