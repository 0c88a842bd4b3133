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

        /// <summary>
        /// Null here for every graphic but Image and RawImage; Unity's base Graphic returns the
        /// built-in white texture instead.
        /// </summary>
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

        /// <summary>
        /// Always -1 in this stub; Unity returns the canvas renderer's absolute depth, which is -1
        /// only for a graphic that is not drawn.
        /// </summary>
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

        /// <summary>
        /// Sets the renderer's alpha at once and ignores duration and ignoreTimeScale; Unity tweens
        /// the alpha over the duration.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }

        /// <summary>
        /// The screen point and camera are ignored, so any active graphic with raycastTarget on
        /// reports a hit wherever the pointer is; Unity's version also asks the
        /// ICanvasRaycastFilter components on the object and its parents, such as masks.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            return isActiveAndEnabled && raycastTarget;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField]
        protected string m_Text = string.Empty;

        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public bool supportRichText = true;
        public float lineSpacing = 1f;
        public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Wrap;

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

        /// <summary>
        /// Unity's Object.ToString gives the name and the type name; here it gives the name and the
        /// raw text, rich-text tags included.
        /// </summary>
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

        [SerializeField]
        private Sprite m_Sprite;
        [NonSerialized]
        private Sprite m_OverrideSprite;

        public Type type = Type.Simple;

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
        /// The image type is ignored here, while Unity uses the sprite's border size for Sliced and
        /// Tiled images. Example: a 200 by 100 sprite at 100 pixels per unit under a canvas
        /// reference of 100 gives a pixelsPerUnit of 1 and a width of 200.
        /// </summary>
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
    }
}
