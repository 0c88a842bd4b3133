// Stand-in for Unity's UI graphics: Graphic, MaskableGraphic, Text, Image and RawImage. Nothing is
// drawn; they hold what would be drawn (text, sprite, colour, material) so the app and the
// headless player can read it back. Text sizes are estimated from the characters.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material _defaultGraphicMaterial;

        [SerializeField]
        protected Material m_Material;
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private bool m_RaycastTarget = true;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (_defaultGraphicMaterial == null)
                {
                    _defaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
                    _defaultGraphicMaterial.name = "Default UI Material";
                }
                return _defaultGraphicMaterial;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }

        public virtual Material materialForRendering
        {
            get { return material; }
        }

        public virtual Texture mainTexture
        {
            get { return null; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer renderer = GetComponent<CanvasRenderer>();
                if (renderer == null)
                {
                    renderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return renderer;
            }
        }

        public int depth
        {
            get { return -1; }
        }

        /// <summary>
        /// Tweens are not animated: the target tint is applied at once to the canvas renderer,
        /// which multiplies the graphic's own colour as in Unity.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            Color current = canvasRenderer.GetColor();
            Color result = useRGB ? targetColor : new Color(current.r, current.g, current.b, targetColor.a);
            if (!useAlpha)
            {
                result.a = current.a;
            }
            canvasRenderer.SetColor(result);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }

        public virtual void SetNativeSize()
        {
        }

        public virtual void SetAllDirty()
        {
        }

        public virtual void SetLayoutDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetMaterialDirty()
        {
        }

        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            return isActiveAndEnabled && raycastTarget;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;

        public virtual void RecalculateMasking()
        {
        }

        public virtual void RecalculateClipping()
        {
        }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField]
        protected string m_Text = string.Empty;

        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle = FontStyle.Normal;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        public float lineSpacing = 1f;
        public bool alignByGeometry;
        public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Wrap;
        public VerticalWrapMode verticalOverflow = VerticalWrapMode.Truncate;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        /// <summary>
        /// The text without rich-text tags, as it would read on screen.
        /// </summary>
        public string displayedText
        {
            get
            {
                if (!supportRichText || m_Text.IndexOf('<') < 0)
                {
                    return m_Text;
                }
                return System.Text.RegularExpressions.Regex.Replace(m_Text, "</?(b|i|size|color|material|quad)(=[^>]*)?>", string.Empty);
            }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual float minWidth
        {
            get { return 0; }
        }

        public virtual float minHeight
        {
            get { return 0; }
        }

        /// <summary>
        /// About half the font size per character of the longest line.
        /// </summary>
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in displayedText.Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * fontSize * 0.5f;
            }
        }

        /// <summary>
        /// Line count (wrapping at the rectangle's width when it wraps) times the line height.
        /// </summary>
        public virtual float preferredHeight
        {
            get
            {
                if (displayedText.Length == 0)
                {
                    return 0;
                }
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                float characterWidth = fontSize * 0.5f;
                int lines = 0;
                foreach (string line in displayedText.Split('\n'))
                {
                    if (horizontalOverflow == HorizontalWrapMode.Wrap && width > characterWidth)
                    {
                        int perLine = Math.Max(1, (int)(width / characterWidth));
                        lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
                    }
                    else
                    {
                        lines++;
                    }
                }
                return lines * fontSize * 1.15f * lineSpacing;
            }
        }

        public virtual float flexibleWidth
        {
            get { return -1; }
        }

        public virtual float flexibleHeight
        {
            get { return -1; }
        }

        public virtual int layoutPriority
        {
            get { return 0; }
        }

        public override string ToString()
        {
            return name + " (Text: \"" + m_Text + "\")";
        }
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        [SerializeField]
        private Sprite m_Sprite;
        [NonSerialized]
        private Sprite m_OverrideSprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Type type = Type.Simple;
        public FillMethod fillMethod = FillMethod.Radial360;
        public bool fillCenter = true;
        public bool fillClockwise = true;
        public int fillOrigin;
        public bool preserveAspect;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool hasBorder
        {
            get { return false; }
        }

        public override Texture mainTexture
        {
            get { return overrideSprite != null ? overrideSprite.texture : null; }
        }

        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = overrideSprite != null ? overrideSprite.pixelsPerUnit : 100f;
                Canvas parentCanvas = canvas;
                float referencePixelsPerUnit = parentCanvas != null ? parentCanvas.referencePixelsPerUnit : 100f;
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }

        /// <summary>
        /// Sizes the rectangle to the sprite's pixel size.
        /// </summary>
        public override void SetNativeSize()
        {
            Sprite shown = overrideSprite;
            if (shown == null || rectTransform == null)
            {
                return;
            }
            float scale = pixelsPerUnit;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(shown.rect.width / scale, shown.rect.height / scale);
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual float minWidth
        {
            get { return 0; }
        }

        public virtual float minHeight
        {
            get { return 0; }
        }

        public virtual float preferredWidth
        {
            get { return overrideSprite != null ? overrideSprite.rect.width / pixelsPerUnit : 0; }
        }

        public virtual float preferredHeight
        {
            get { return overrideSprite != null ? overrideSprite.rect.height / pixelsPerUnit : 0; }
        }

        public virtual float flexibleWidth
        {
            get { return -1; }
        }

        public virtual float flexibleHeight
        {
            get { return -1; }
        }

        public virtual int layoutPriority
        {
            get { return 0; }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;

        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        public override Texture mainTexture
        {
            get { return m_Texture; }
        }

        public override void SetNativeSize()
        {
            if (m_Texture == null || rectTransform == null)
            {
                return;
            }
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
        }
    }
}
