// Stand-in for Unity's UI layout components: LayoutElement, the layout groups, ContentSizeFitter,
// AspectRatioFitter, CanvasScaler, GraphicRaycaster, Mask, RectMask2D and LayoutRebuilder. A layout
// pass (LayoutRebuilder) runs once a frame after LateUpdate and on Canvas.ForceUpdateCanvases: the
// groups place their active children side by side, one under the other or in grid cells, and
// ContentSizeFitter sizes its rectangle to its min or preferred size. Sizes come from the
// ILayoutElement components of a child (highest layoutPriority that gives a value); a rectangle that
// none gives a size to keeps its own size. AspectRatioFitter stays data.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController
    {
    }

    public interface ILayoutSelfController : ILayoutController
    {
    }

    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField]
        private bool m_IgnoreLayout;
        [SerializeField]
        private float m_MinWidth = -1;
        [SerializeField]
        private float m_MinHeight = -1;
        [SerializeField]
        private float m_PreferredWidth = -1;
        [SerializeField]
        private float m_PreferredHeight = -1;
        [SerializeField]
        private float m_FlexibleWidth = -1;
        [SerializeField]
        private float m_FlexibleHeight = -1;
        [SerializeField]
        private int m_LayoutPriority = 1;

        public virtual bool ignoreLayout
        {
            get { return m_IgnoreLayout; }
            set { m_IgnoreLayout = value; }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual float minWidth
        {
            get { return m_MinWidth; }
            set { m_MinWidth = value; }
        }

        public virtual float minHeight
        {
            get { return m_MinHeight; }
            set { m_MinHeight = value; }
        }

        public virtual float preferredWidth
        {
            get { return m_PreferredWidth; }
            set { m_PreferredWidth = value; }
        }

        public virtual float preferredHeight
        {
            get { return m_PreferredHeight; }
            set { m_PreferredHeight = value; }
        }

        public virtual float flexibleWidth
        {
            get { return m_FlexibleWidth; }
            set { m_FlexibleWidth = value; }
        }

        public virtual float flexibleHeight
        {
            get { return m_FlexibleHeight; }
            set { m_FlexibleHeight = value; }
        }

        public virtual int layoutPriority
        {
            get { return m_LayoutPriority; }
            set { m_LayoutPriority = value; }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField]
        protected RectOffset m_Padding = new RectOffset();
        [SerializeField]
        protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }

        protected RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        private readonly List<RectTransform> _rectChildren = new List<RectTransform>();
        private Vector2 _totalMin;
        private Vector2 _totalPreferred;
        private Vector2 _totalFlexible;

        /// <summary>
        /// The active children that take part in the layout, as of the last horizontal input pass.
        /// </summary>
        protected List<RectTransform> rectChildren
        {
            get { return _rectChildren; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            LayoutRebuilder.Track(this);
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.Untrack(this);
            base.OnDisable();
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
            _rectChildren.Clear();
            foreach (Transform child in transform)
            {
                RectTransform rect = child as RectTransform;
                if (rect != null && child.gameObject.activeInHierarchy && !LayoutRebuilder.IsIgnored(rect))
                {
                    _rectChildren.Add(rect);
                }
            }
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            _totalMin[axis] = totalMin;
            _totalPreferred[axis] = Mathf.Max(totalMin, totalPreferred);
            _totalFlexible[axis] = totalFlexible;
        }

        /// <summary>
        /// Where spare room goes on an axis: 0 at the left (top), 0.5 centred, 1 at the right (bottom).
        /// </summary>
        protected float GetAlignmentOnAxis(int axis)
        {
            int anchor = (int)childAlignment;
            return axis == 0 ? (anchor % 3) * 0.5f : (anchor / 3) * 0.5f;
        }

        /// <summary>
        /// Puts a child at a distance from the left (axis 0) or top (axis 1) edge of this rectangle,
        /// anchored to the top-left corner; a negative size keeps the child's own size.
        /// </summary>
        protected void SetChildAlongAxis(RectTransform child, int axis, float position, float size = -1f)
        {
            float current = child.rect.size[axis];
            Vector2 anchorMin = child.anchorMin;
            Vector2 anchorMax = child.anchorMax;
            anchorMin[axis] = axis == 0 ? 0f : 1f;
            anchorMax[axis] = anchorMin[axis];
            child.anchorMin = anchorMin;
            child.anchorMax = anchorMax;
            Vector2 sizeDelta = child.sizeDelta;
            sizeDelta[axis] = current;
            child.sizeDelta = sizeDelta;
            if (size >= 0f)
            {
                child.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
            }
            else
            {
                size = current;
            }
            Vector2 anchored = child.anchoredPosition;
            anchored[axis] = axis == 0 ? position + size * child.pivot.x : -position - size * (1f - child.pivot.y);
            child.anchoredPosition = anchored;
        }

        public virtual float minWidth
        {
            get { return _totalMin.x; }
        }

        public virtual float preferredWidth
        {
            get { return _totalPreferred.x; }
        }

        public virtual float flexibleWidth
        {
            get { return _totalFlexible.x; }
        }

        public virtual float minHeight
        {
            get { return _totalMin.y; }
        }

        public virtual float preferredHeight
        {
            get { return _totalPreferred.y; }
        }

        public virtual float flexibleHeight
        {
            get { return _totalFlexible.y; }
        }

        public virtual int layoutPriority
        {
            get { return 0; }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField]
        protected float m_Spacing;
        [SerializeField]
        protected bool m_ChildForceExpandWidth = true;
        [SerializeField]
        protected bool m_ChildForceExpandHeight = true;
        /// <summary>
        /// In this stub these two have no public property, so they stay true unless serialized data
        /// sets them; Unity exposes them as childControlWidth and childControlHeight.
        /// </summary>
        [SerializeField]
        protected bool m_ChildControlWidth = true;
        [SerializeField]
        protected bool m_ChildControlHeight = true;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public bool childForceExpandWidth
        {
            get { return m_ChildForceExpandWidth; }
            set { m_ChildForceExpandWidth = value; }
        }

        public bool childForceExpandHeight
        {
            get { return m_ChildForceExpandHeight; }
            set { m_ChildForceExpandHeight = value; }
        }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxis(0, this is VerticalLayoutGroup);
        }

        public override void CalculateLayoutInputVertical()
        {
            CalcAlongAxis(1, this is VerticalLayoutGroup);
        }

        public override void SetLayoutHorizontal()
        {
            SetChildrenAlongAxis(0, this is VerticalLayoutGroup);
        }

        public override void SetLayoutVertical()
        {
            SetChildrenAlongAxis(1, this is VerticalLayoutGroup);
        }

        private struct ChildSize
        {
            public float Min;
            public float Preferred;
            public float Flexible;
            public bool Driven;
        }

        /// <summary>
        /// The children's sizes on an axis. The group sets a child's size only when it controls the
        /// axis and the child's layout elements give a size; other children keep their own size.
        /// Force-expand makes every child at least 1 flexible.
        /// </summary>
        private ChildSize[] GetChildSizes(int axis)
        {
            bool control = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool expand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            ChildSize[] sizes = new ChildSize[rectChildren.Count];
            for (int i = 0; i < sizes.Length; i++)
            {
                float min, preferred, flexible;
                bool given = LayoutRebuilder.GetSizes(rectChildren[i], axis, out min, out preferred, out flexible);
                if (!control)
                {
                    min = preferred = rectChildren[i].rect.size[axis];
                    flexible = 0f;
                }
                sizes[i] = new ChildSize { Min = min, Preferred = preferred, Flexible = expand ? Mathf.Max(flexible, 1f) : flexible, Driven = control && given };
            }
            return sizes;
        }

        private float Gaps()
        {
            return m_Spacing * Mathf.Max(0, rectChildren.Count - 1);
        }

        /// <summary>
        /// Sums the children along the stacking axis (with the spacing) and takes the largest across it.
        /// </summary>
        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            bool stacking = (axis == 1) == isVertical;
            float min = 0f, preferred = 0f, flexible = 0f;
            foreach (ChildSize size in GetChildSizes(axis))
            {
                min = stacking ? min + size.Min : Mathf.Max(min, size.Min);
                preferred = stacking ? preferred + size.Preferred : Mathf.Max(preferred, size.Preferred);
                flexible = stacking ? flexible + size.Flexible : Mathf.Max(flexible, size.Flexible);
            }
            float extra = (axis == 0 ? padding.horizontal : padding.vertical) + (stacking ? Gaps() : 0f);
            SetLayoutInputForAxis(min + extra, preferred + extra, flexible, axis);
        }

        /// <summary>
        /// Along the stacking axis the room is shared from min towards preferred sizes, and what is
        /// left over goes to the flexible children (or, with none, moves the row by the alignment).
        /// Across it each child fills the group when flexible, else up to its preferred size.
        /// </summary>
        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            bool stacking = (axis == 1) == isVertical;
            ChildSize[] sizes = GetChildSizes(axis);
            float position = axis == 0 ? padding.left : padding.top;
            float inner = rectTransform.rect.size[axis] - (axis == 0 ? padding.horizontal : padding.vertical);
            float alignment = GetAlignmentOnAxis(axis);
            float towardsPreferred = 1f, perFlexible = 0f;
            if (stacking)
            {
                float min = 0f, preferred = 0f, flexible = 0f;
                foreach (ChildSize size in sizes)
                {
                    min += size.Min;
                    preferred += size.Preferred;
                    flexible += size.Flexible;
                }
                float available = inner - Gaps();
                if (available < preferred)
                {
                    towardsPreferred = preferred > min ? Mathf.Clamp01((available - min) / (preferred - min)) : 0f;
                }
                else if (flexible > 0f)
                {
                    perFlexible = (available - preferred) / flexible;
                }
                else
                {
                    position += (available - preferred) * alignment;
                }
            }
            for (int i = 0; i < sizes.Length; i++)
            {
                ChildSize size = sizes[i];
                float slot = stacking ? Mathf.Lerp(size.Min, size.Preferred, towardsPreferred) + size.Flexible * perFlexible
                    : size.Flexible > 0f ? Mathf.Max(inner, size.Min) : Mathf.Clamp(inner, size.Min, size.Preferred);
                float own = size.Driven ? slot : rectChildren[i].rect.size[axis];
                float room = stacking ? slot : inner;
                SetChildAlongAxis(rectChildren[i], axis, position + (room - own) * alignment, size.Driven ? own : -1f);
                if (stacking)
                {
                    position += slot + m_Spacing;
                }
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner
        {
            UpperLeft,
            UpperRight,
            LowerLeft,
            LowerRight
        }

        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        [SerializeField]
        protected Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField]
        protected Vector2 m_Spacing = Vector2.zero;

        public Corner startCorner = Corner.UpperLeft;
        public Axis startAxis = Axis.Horizontal;
        public Constraint constraint = Constraint.Flexible;
        public int constraintCount = 2;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            bool fixedColumns = constraint == Constraint.FixedColumnCount;
            int minColumns = fixedColumns ? Mathf.Max(1, constraintCount) : 1;
            int preferredColumns = fixedColumns ? minColumns : Mathf.CeilToInt(Mathf.Sqrt(rectChildren.Count));
            SetLayoutInputForAxis(padding.horizontal + Span(minColumns, 0), padding.horizontal + Span(preferredColumns, 0), -1f, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            float height = padding.vertical + Span(CeilDivide(rectChildren.Count, ColumnCount()), 1);
            SetLayoutInputForAxis(height, height, -1f, 1);
        }

        public override void SetLayoutHorizontal()
        {
            SetCells(0);
        }

        public override void SetLayoutVertical()
        {
            SetCells(1);
        }

        private static int CeilDivide(int count, int per)
        {
            return (count + per - 1) / per;
        }

        private float Span(int cells, int axis)
        {
            return cells <= 0 ? 0f : cells * m_CellSize[axis] + (cells - 1) * m_Spacing[axis];
        }

        /// <summary>
        /// The fixed column count, or as many columns as fit in the current width (a fixed row
        /// count is kept as data and treated as flexible).
        /// </summary>
        private int ColumnCount()
        {
            if (constraint == Constraint.FixedColumnCount)
            {
                return Mathf.Max(1, constraintCount);
            }
            float step = m_CellSize.x + m_Spacing.x;
            float width = rectTransform.rect.width - padding.horizontal + m_Spacing.x;
            return step <= 0f ? 1 : Mathf.Max(1, Mathf.FloorToInt(width / step + 0.001f));
        }

        /// <summary>
        /// Gives every child the cell size and puts it in its cell, row by row from the upper left
        /// (startCorner and startAxis are kept as data); the block of cells follows the alignment.
        /// </summary>
        private void SetCells(int axis)
        {
            int count = rectChildren.Count;
            int columns = Mathf.Min(ColumnCount(), Mathf.Max(1, count));
            int rows = Mathf.Max(1, CeilDivide(count, columns));
            int cells = axis == 0 ? columns : rows;
            float inner = rectTransform.rect.size[axis] - (axis == 0 ? padding.horizontal : padding.vertical);
            float start = (axis == 0 ? padding.left : padding.top) + (inner - Span(cells, axis)) * GetAlignmentOnAxis(axis);
            for (int i = 0; i < count; i++)
            {
                int index = axis == 0 ? i % columns : i / columns;
                SetChildAlongAxis(rectChildren[i], axis, start + index * (m_CellSize[axis] + m_Spacing[axis]), m_CellSize[axis]);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        public FitMode horizontalFit = FitMode.Unconstrained;
        public FitMode verticalFit = FitMode.Unconstrained;

        protected override void OnEnable()
        {
            base.OnEnable();
            LayoutRebuilder.Track(this);
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.Untrack(this);
            base.OnDisable();
        }

        public virtual void SetLayoutHorizontal()
        {
            Fit(0, horizontalFit);
        }

        public virtual void SetLayoutVertical()
        {
            Fit(1, verticalFit);
        }

        private void Fit(int axis, FitMode mode)
        {
            if (mode == FitMode.Unconstrained)
            {
                return;
            }
            RectTransform rect = (RectTransform)transform;
            float min, preferred, flexible;
            // When no layout element gives a size, the rectangle is left as it is. Unity's
            // LayoutUtility reports 0 in that case, so a Unity fitter shrinks the rectangle to
            // zero.
            if (LayoutRebuilder.GetSizes(rect, axis, out min, out preferred, out flexible))
            {
                rect.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, mode == FitMode.MinSize ? min : preferred);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode
        {
            None,
            WidthControlsHeight,
            HeightControlsWidth,
            FitInParent,
            EnvelopeParent
        }

        /// <summary>
        /// Nothing reads these here. Unity's fitter resizes its rectangle from the mode and the
        /// ratio whenever the rectangle or its parent changes size.
        /// </summary>
        public AspectMode aspectMode = AspectMode.None;
        public float aspectRatio = 1f;

        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Nothing scales the canvas here; Unity's scaler sets the canvas scale factor from its
        /// scale mode and reference resolution.
        /// </summary>
        public float referencePixelsPerUnit = 100f;
    }

    /// <summary>
    /// No hit-testing happens in this class, unlike Unity's raycaster, which finds the graphics
    /// under a pointer for the EventSystem.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }

    /// <summary>
    /// Clips nothing in this stub. In Unity, children are not drawn or hit outside the shape of the
    /// mask's graphic.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    /// <summary>
    /// Clips nothing in this stub. In Unity, children outside this rectangle are not drawn or hit.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    /// <summary>
    /// Runs the layout pass over every active layout group and ContentSizeFitter: for each axis,
    /// horizontal first, the groups compute their sizes from the deepest up, then the fitters and
    /// groups set sizes and positions from the top down.
    /// </summary>
    public static class LayoutRebuilder
    {
        private static readonly List<UIBehaviour> _controllers = new List<UIBehaviour>();
        private static readonly List<UIBehaviour> _ordered = new List<UIBehaviour>();
        private static readonly List<int> _keys = new List<int>();
        private static bool _running;

        internal static void Track(UIBehaviour controller)
        {
            if (!_controllers.Contains(controller))
            {
                _controllers.Add(controller);
            }
        }

        internal static void Untrack(UIBehaviour controller)
        {
            _controllers.Remove(controller);
        }

        /// <summary>
        /// Lays out every tracked, active group and fitter on each run, whether or not anything
        /// changed. Unity's rebuilder works only on layout roots that were marked dirty, and this
        /// class has no MarkLayoutForRebuild or ForceRebuildLayoutImmediate.
        /// </summary>
        internal static void Run()
        {
            if (_running)
            {
                return;
            }
            _running = true;
            try
            {
                _controllers.RemoveAll(c => c == null);
                // A fitter sizes its rectangle before the group on the same object places the children.
                _ordered.Clear();
                _keys.Clear();
                foreach (UIBehaviour c in _controllers)
                {
                    if (c.isActiveAndEnabled)
                    {
                        _ordered.Add(c);
                        _keys.Add(Depth(c.transform) * 2 + (c is ILayoutGroup ? 1 : 0));
                    }
                }
                UIBehaviour[] ordered = _ordered.ToArray();
                Array.Sort(_keys.ToArray(), ordered);
                for (int axis = 0; axis < 2; axis++)
                {
                    for (int i = ordered.Length - 1; i >= 0; i--)
                    {
                        ILayoutElement element = ordered[i] as ILayoutElement;
                        if (element != null && ordered[i] is ILayoutGroup)
                        {
                            if (axis == 0) { element.CalculateLayoutInputHorizontal(); }
                            else { element.CalculateLayoutInputVertical(); }
                        }
                    }
                    foreach (UIBehaviour c in ordered)
                    {
                        ILayoutController controller = (ILayoutController)c;
                        if (axis == 0) { controller.SetLayoutHorizontal(); }
                        else { controller.SetLayoutVertical(); }
                    }
                }
            }
            finally
            {
                _running = false;
            }
        }

        private static int Depth(Transform t)
        {
            int depth = 0;
            for (Transform p = t.parent; p != null; p = p.parent)
            {
                depth++;
            }
            return depth;
        }

        internal static bool IsIgnored(RectTransform rect)
        {
            foreach (Component c in rect.gameObject._components)
            {
                ILayoutIgnorer ignorer = c as ILayoutIgnorer;
                Behaviour b = c as Behaviour;
                if (ignorer != null && !c._destroyed && (b == null || b.isActiveAndEnabled) && ignorer.ignoreLayout)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Min, preferred and flexible size of a rectangle: per value, the highest layoutPriority
        /// among its enabled ILayoutElements that give one (>= 0), the largest on a tie. False when
        /// none gives a min or preferred size: then both are the rectangle's own size.
        /// </summary>
        internal static bool GetSizes(RectTransform rect, int axis, out float min, out float preferred, out float flexible)
        {
            min = preferred = flexible = -1f;
            int minPriority = int.MinValue, preferredPriority = int.MinValue, flexiblePriority = int.MinValue;
            foreach (Component c in rect.gameObject._components)
            {
                ILayoutElement element = c as ILayoutElement;
                Behaviour b = c as Behaviour;
                if (element == null || c._destroyed || (b != null && !b.isActiveAndEnabled))
                {
                    continue;
                }
                int priority = element.layoutPriority;
                Take(axis == 0 ? element.minWidth : element.minHeight, priority, ref min, ref minPriority);
                Take(axis == 0 ? element.preferredWidth : element.preferredHeight, priority, ref preferred, ref preferredPriority);
                Take(axis == 0 ? element.flexibleWidth : element.flexibleHeight, priority, ref flexible, ref flexiblePriority);
            }
            flexible = Mathf.Max(0f, flexible);
            bool given = min >= 0f || preferred >= 0f;
            if (!given)
            {
                // Unity's LayoutUtility gives 0 for min and preferred in this case. This stub uses
                // the rectangle's current size instead, so a child like this keeps its size in a
                // group rather than collapsing to 0.
                min = preferred = rect.rect.size[axis];
            }
            min = Mathf.Max(0f, min);
            preferred = Mathf.Max(min, preferred);
            return given;
        }

        private static void Take(float value, int priority, ref float best, ref int bestPriority)
        {
            if (value >= 0f && (priority > bestPriority || (priority == bestPriority && value > best)))
            {
                best = value;
                bestPriority = priority;
            }
        }
    }
}
