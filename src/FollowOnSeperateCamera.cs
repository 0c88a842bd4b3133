using UnityEngine;

public class FollowOnSeperateCamera : IgnoreParentTransform
{
	public Camera ParentCamera;
	public Camera ChildCamera;
	public Transform Parent;
	public bool UseConstantZ;
	public float ConstantZ;
	public Vector3 AfterConvertOffset = Vector3.zero;

	/// <summary>
	/// Maps the parent's world point through the parent camera's viewport into the child camera's
	/// world. The viewport z is the depth from the parent camera, so the object sits at that same
	/// distance in front of the child camera.
	/// </summary>
	protected override void UpdatePosition()
	{
		// Make sure we have the right references before updating
		if (ChildCamera == null || ParentCamera == null || Parent == null)
		{
			return;
		}

		// First translate this transform to the position of the parent transform, including its offset (if it has one)
		var transformPosition = Parent.TransformPoint(PositionFollowOffset);

		// Convert the position through the viewport of the parent camera into the world of the child camera
		var viewportPosition = ParentCamera.WorldToViewportPoint(transformPosition);
		var childPosition = ChildCamera.ViewportToWorldPoint(viewportPosition);
		// The offset is added in world space after the conversion, so it is not scaled by either
		// camera.
		childPosition += AfterConvertOffset;

		// If we are using a constant position in the Z axis, ignore the z calculations from above
		if (UseConstantZ)
		{
			childPosition.z = ConstantZ;
		}

		_transform.position = childPosition;
	}
}
