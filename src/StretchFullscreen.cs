/*
 * Once, in Awake, sets the LayoutElement's minimum width and height to the size of a Canvas found
 * in the scene, less the four margins. For example, a canvas 1080 wide with Left 20 and Right 40
 * gives a minimum width of 1020. Later canvas resizes are not applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class StretchFullscreen : MonoBase {

    public bool StretchWidth = true;
    public bool StretchHeight = true;
    public float Top;
    public float Bottom;
    public float Left;
    public float Right;

    private LayoutElement _layoutElement;
    private RectTransform _canvas;
    private float _width;
    private float _height;

    void Awake() {
        _layoutElement = GetComponent<LayoutElement>();
        _canvas = FindObjectOfType<Canvas>().GetComponent<RectTransform>();

        _width = _canvas.rect.width - Left - Right;
        _height = _canvas.rect.height - Top - Bottom;
        if (StretchWidth) {
            _layoutElement.minWidth = _width;
        }
        if (StretchHeight) {
            _layoutElement.minHeight = _height;
        }
    }
}
