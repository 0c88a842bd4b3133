/*
 * Keeps this UI element over a world target: each update maps the parent's point plus the follow
 * offset through the parent camera to a screen point, then into the front canvas's local space.
 */
using UnityEngine;

public class FollowOnCanvas : IgnoreParentTransform
{
	public Camera ParentCamera;
	public Transform Parent;

	private RectTransform _rectTransform;
	private RectTransform _canvasTransform;

	protected override void Awake()
	{
		base.Awake();
		_rectTransform = GetComponent<RectTransform>();
		_canvasTransform = ScreenHelper.Instance.CanvasFront.GetComponent<RectTransform>();
	}

	protected override void UpdatePosition()
	{
		// Make sure we have the right references before updating
		if (ParentCamera == null || Parent == null)
		{
			return;
		}

		Vector2 screenPoint = ParentCamera.WorldToScreenPoint(Parent.TransformPoint(PositionFollowOffset));
		Vector2 localPoint;
		// Passing no camera treats the canvas as screen space; if the conversion fails, the
		// element keeps its last position.
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasTransform, screenPoint, null, out localPoint))
		{
			_rectTransform.localPosition = localPoint;
		}
	}
}
