// Stand-in for Unity's Sprite: a rectangle of a texture with a pivot and a pixels-per-unit scale,
// from which its bounds in world units follow.
namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }

    public sealed class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivotPixels;
        private float _pixelsPerUnit;
        private Vector4 _border;

        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        }

        /// <summary>
        /// The pivot is given normalized (0..1 of the rect) as in Unity.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null)
            {
                Debug.LogError("Sprite.Create: texture is null");
                return null;
            }
            if (rect.xMin < 0 || rect.yMin < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            // extrude and meshType are ignored because no mesh is built, while Unity uses them to
            // generate the sprite's mesh.
            return new Sprite
            {
                name = texture.name,
                _texture = texture,
                _rect = rect,
                _pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                _pixelsPerUnit = pixelsPerUnit > 0 ? pixelsPerUnit : 100f,
                _border = border
            };
        }

        public Texture2D texture
        {
            get { return _texture; }
        }

        public Rect rect
        {
            get { return _rect; }
        }

        /// <summary>
        /// In pixels from the rect's bottom-left corner, as in Unity.
        /// </summary>
        public Vector2 pivot
        {
            get { return _pivotPixels; }
        }

        public float pixelsPerUnit
        {
            get { return _pixelsPerUnit; }
        }

        public Vector4 border
        {
            get { return _border; }
        }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(_rect.width / _pixelsPerUnit, _rect.height / _pixelsPerUnit, 0f);
                var center = new Vector3((_rect.width / 2f - _pivotPixels.x) / _pixelsPerUnit, (_rect.height / 2f - _pivotPixels.y) / _pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
