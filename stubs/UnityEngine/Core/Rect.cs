// Stand-in for Unity's Rect: an axis-aligned 2D rectangle (x, y, width, height) with its derived edges.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        private float _x;
        private float _y;
        private float _width;
        private float _height;

        public Rect(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public Rect(Vector2 position, Vector2 size)
        {
            _x = position.x;
            _y = position.y;
            _width = size.x;
            _height = size.y;
        }

        public Rect(Rect source)
        {
            _x = source._x;
            _y = source._y;
            _width = source._width;
            _height = source._height;
        }

        public static Rect zero { get { return new Rect(0f, 0f, 0f, 0f); } }

        public float x { get { return _x; } set { _x = value; } }
        public float y { get { return _y; } set { _y = value; } }
        public float width { get { return _width; } set { _width = value; } }
        public float height { get { return _height; } set { _height = value; } }

        [JsonIgnore]
        public Vector2 position
        {
            get { return new Vector2(_x, _y); }
            set { _x = value.x; _y = value.y; }
        }

        [JsonIgnore]
        public Vector2 size
        {
            get { return new Vector2(_width, _height); }
            set { _width = value.x; _height = value.y; }
        }

        [JsonIgnore]
        public Vector2 center
        {
            get { return new Vector2(_x + _width / 2f, _y + _height / 2f); }
            set { _x = value.x - _width / 2f; _y = value.y - _height / 2f; }
        }

        [JsonIgnore]
        public Vector2 min
        {
            get { return new Vector2(xMin, yMin); }
            set { xMin = value.x; yMin = value.y; }
        }

        [JsonIgnore]
        public Vector2 max
        {
            get { return new Vector2(xMax, yMax); }
            set { xMax = value.x; yMax = value.y; }
        }

        [JsonIgnore]
        public float xMin
        {
            // For a negative width this returns x + width, the smaller edge, unlike Unity, where
            // xMin is always x; yMin and the edge setters follow the same rule here.
            get { return Mathf.Min(_x, _x + _width); }
            set { float oldMax = xMax; _x = value; _width = oldMax - _x; }
        }

        [JsonIgnore]
        public float yMin
        {
            get { return Mathf.Min(_y, _y + _height); }
            set { float oldMax = yMax; _y = value; _height = oldMax - _y; }
        }

        [JsonIgnore]
        public float xMax
        {
            // Likewise the larger edge, so with x 10 and width -4 this gives 10, where Unity gives
            // 6.
            get { return Mathf.Max(_x, _x + _width); }
            set { _width = value - _x; }
        }

        [JsonIgnore]
        public float yMax
        {
            get { return Mathf.Max(_y, _y + _height); }
            set { _height = value - _y; }
        }

        public void Set(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Contains(Vector3 point)
        {
            return Contains(new Vector2(point.x, point.y));
        }

        public static bool operator ==(Rect a, Rect b)
        {
            return a._x == b._x && a._y == b._y && a._width == b._width && a._height == b._height;
        }

        public static bool operator !=(Rect a, Rect b) { return !(a == b); }

        /// <summary>
        /// Uses ==, so a rect holding NaN is not equal to itself here, unlike Unity, whose Equals
        /// compares each field with float.Equals.
        /// </summary>
        public bool Equals(Rect other) { return this == other; }
        public override bool Equals(object other) { return other is Rect && Equals((Rect)other); }
        public override int GetHashCode() { return _x.GetHashCode() ^ (_width.GetHashCode() << 2) ^ (_y.GetHashCode() >> 2) ^ (_height.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _width, _height);
        }
    }
}
