// Stand-in for Unity's ScrollRect and Scrollbar. Dragging moves the content by the pointer delta on
// the enabled axes; the normalized positions are computed from the content and viewport rectangles
// and setting them moves the content. Clamped and Elastic movement keep the content inside the
// view when a drag ends (no animation). Scrollbars drive the position through their onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_Value;
        [SerializeField]
        private float m_Size = 0.2f;

        public Direction direction = Direction.LeftToRight;
        public int numberOfSteps;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }

        private void Set(float input, bool sendCallback)
        {
            float clamped = Mathf.Clamp01(input);
            if (numberOfSteps > 1)
            {
                clamped = Mathf.Round(clamped * (numberOfSteps - 1)) / (numberOfSteps - 1);
            }
            if (m_Value == clamped)
            {
                return;
            }
            // Only the stored value changes here. Unity's Scrollbar also moves its handle to
            // match, and this stub has no handle.
            m_Value = clamped;
            if (sendCallback)
            {
                onValueChanged.Invoke(m_Value);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float scrollSensitivity = 1f;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        [SerializeField]
        private Scrollbar m_HorizontalScrollbar;
        [SerializeField]
        private Scrollbar m_VerticalScrollbar;

        private Vector2 _velocity;
        private bool _dragging;
        private bool _updatingScrollbars;

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                if (m_HorizontalScrollbar != null)
                {
                    m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                }
                m_HorizontalScrollbar = value;
                if (m_HorizontalScrollbar != null && isActiveAndEnabled)
                {
                    m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
                }
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null)
                {
                    m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                }
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null && isActiveAndEnabled)
                {
                    m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
                }
            }
        }

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public RectTransform viewRect
        {
            get { return viewport != null ? viewport : (RectTransform)transform; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        protected override void OnEnable()
        {
            // Removed first: an instantiated copy already carries the listener over.
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        protected override void OnDisable()
        {
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            }
            _dragging = false;
            _velocity = Vector2.zero;
        }

        private void SetHorizontalNormalizedPosition(float value)
        {
            if (!_updatingScrollbars)
            {
                SetNormalizedPosition(value, 0);
            }
        }

        private void SetVerticalNormalizedPosition(float value)
        {
            if (!_updatingScrollbars)
            {
                SetNormalizedPosition(value, 1);
            }
        }

        /// <summary>
        /// The content's rectangle in the view's local space (min and max corners).
        /// </summary>
        private void GetBounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax)
        {
            RectTransform view = viewRect;
            Rect viewBounds = view.rect;
            viewMin = viewBounds.min;
            viewMax = viewBounds.max;
            if (content == null)
            {
                contentMin = viewMin;
                contentMax = viewMax;
                return;
            }
            Rect contentRect = content.rect;
            Vector3 a = view.InverseTransformPoint(content.TransformPoint(new Vector3(contentRect.xMin, contentRect.yMin, 0f)));
            Vector3 b = view.InverseTransformPoint(content.TransformPoint(new Vector3(contentRect.xMax, contentRect.yMax, 0f)));
            contentMin = new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
            contentMax = new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
        }

        private float GetNormalizedPosition(int axis)
        {
            Vector2 viewMin, viewMax, contentMin, contentMax;
            GetBounds(out viewMin, out viewMax, out contentMin, out contentMax);
            float contentSize = contentMax[axis] - contentMin[axis];
            float viewSize = viewMax[axis] - viewMin[axis];
            if (contentSize <= viewSize + 0.001f)
            {
                return viewMin[axis] > contentMin[axis] ? 1f : 0f;
            }
            return (viewMin[axis] - contentMin[axis]) / (contentSize - viewSize);
        }

        public virtual void SetNormalizedPosition(float value, int axis)
        {
            if (content == null)
            {
                return;
            }
            Vector2 viewMin, viewMax, contentMin, contentMax;
            GetBounds(out viewMin, out viewMax, out contentMin, out contentMax);
            float contentSize = contentMax[axis] - contentMin[axis];
            float viewSize = viewMax[axis] - viewMin[axis];
            float newContentMin = viewMin[axis] - value * (contentSize - viewSize);
            float offset = newContentMin - contentMin[axis];
            if (Mathf.Abs(offset) < 0.001f)
            {
                return;
            }
            Vector3 localPosition = content.localPosition;
            localPosition[axis] += offset;
            content.localPosition = localPosition;
            _velocity[axis] = 0f;
            OnPositionChanged();
        }

        private void OnPositionChanged()
        {
            _updatingScrollbars = true;
            if (m_HorizontalScrollbar != null)
            {
                // Only the scrollbars' values are set here. Unity's ScrollRect also sets each
                // scrollbar's size from the ratio of view to content, which this stub leaves
                // untouched.
                m_HorizontalScrollbar.value = Mathf.Clamp01(horizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.value = Mathf.Clamp01(verticalNormalizedPosition);
            }
            _updatingScrollbars = false;
            // This fires at once on every move. Unity's ScrollRect raises onValueChanged from
            // LateUpdate, at most once a frame.
            onValueChanged.Invoke(normalizedPosition);
        }

        private void MoveContent(Vector2 delta)
        {
            if (content == null)
            {
                return;
            }
            if (!horizontal)
            {
                delta.x = 0;
            }
            if (!vertical)
            {
                delta.y = 0;
            }
            if (delta == Vector2.zero)
            {
                return;
            }
            // The pointer's screen-space delta is used as is. Unity converts the pointer into the
            // view's local space, so under a scaled canvas the two move by different amounts.
            // Neither Clamped nor Elastic limits the drag here, unlike Unity, which clamps or adds
            // rubber-band resistance while dragging.
            content.localPosition += new Vector3(delta.x, delta.y, 0f);
            OnPositionChanged();
        }

        /// <summary>
        /// Brings the content back inside the view on each axis it overhangs.
        /// </summary>
        private void ClampContent()
        {
            if (content == null || movementType == MovementType.Unrestricted)
            {
                return;
            }
            Vector2 viewMin, viewMax, contentMin, contentMax;
            GetBounds(out viewMin, out viewMax, out contentMin, out contentMax);
            Vector2 offset = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float contentSize = contentMax[axis] - contentMin[axis];
                float viewSize = viewMax[axis] - viewMin[axis];
                // Unity places content that fits inside the view according to the content's pivot,
                // while this stub ignores the pivot.
                if (contentSize <= viewSize)
                {
                    // A short content stays at the top (vertical) or left (horizontal).
                    offset[axis] = axis == 1 ? viewMax[axis] - contentMax[axis] : viewMin[axis] - contentMin[axis];
                }
                else if (contentMin[axis] > viewMin[axis])
                {
                    offset[axis] = viewMin[axis] - contentMin[axis];
                }
                else if (contentMax[axis] < viewMax[axis])
                {
                    offset[axis] = viewMax[axis] - contentMax[axis];
                }
            }
            if (offset.sqrMagnitude > 0.000001f)
            {
                content.localPosition += new Vector3(offset.x, offset.y, 0f);
                OnPositionChanged();
            }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            _velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            MoveContent(eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            _dragging = false;
            // The velocity is zeroed and there is no inertia. In Unity the content keeps gliding
            // with its velocity after release, and Elastic content springs back over several
            // frames rather than in the single step ClampContent takes.
            _velocity = Vector2.zero;
            ClampContent();
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive())
            {
                return;
            }
            Vector2 delta = data.scrollDelta;
            delta.y *= -1;
            if (vertical && !horizontal)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    delta.y = delta.x;
                }
                delta.x = 0;
            }
            if (horizontal && !vertical)
            {
                if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
                {
                    delta.x = delta.y;
                }
                delta.y = 0;
            }
            MoveContent(delta * scrollSensitivity);
            // This clamps at once for Elastic too. Unity clamps scroll-wheel moves immediately
            // only for Clamped and lets Elastic content spring back over time.
            ClampContent();
        }
    }
}
