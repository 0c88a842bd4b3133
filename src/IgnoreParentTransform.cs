/*
 * Makes a child keep its own world rotation and scale, and optionally a fixed world z, while its
 * position follows its parent plus an offset. UpdateTransform applies this on enable and every
 * LateUpdate. Derived classes replace UpdatePosition to follow a target through cameras or a
 * canvas.
 */
using UnityEngine;

public class IgnoreParentTransform : MonoBase
{
	public bool IgnoreRotation = true;
	public bool UseStartingRotation = true;
	public Vector3 ConstantRotation = Vector3.zero;

	public bool IgnoreScale = true;
	public bool UseStartingScale = true;
	public Vector3 ConstantScale = Vector3.one;

	public bool FollowWithOffset = true;
	public Vector3 PositionFollowOffset = Vector3.zero;
	public bool LockPositionZ;
	
	protected Transform _transform;
	protected float _startingPositionZ;

	protected virtual void Awake()
	{
		_transform = transform;

		// With the starting flags set, the inspector values are replaced by the world rotation and
		// scale the object has when it wakes.
		if (UseStartingRotation)
		{
			ConstantRotation = _transform.eulerAngles;
		}

		if (UseStartingScale)
		{
			ConstantScale = _transform.lossyScale;
		}

		// OnEnable runs before Start locks z, so a lock set in the inspector keeps the starting z
		// until then.
		_startingPositionZ = _transform.position.z;
	}

	protected void Start()
	{
		SetLockPositionZ(LockPositionZ);
	}

	protected void LateUpdate()
	{
		UpdateTransform();
	}

	protected void OnEnable()
	{
		UpdateTransform();
	}

	public void SetLockPositionZ(bool lockPositionZ)
	{
		LockPositionZ = lockPositionZ;
		if (LockPositionZ)
		{
			// The lock is lifted for one update so the position is first recomputed from the
			// parent, and the z it lands on becomes the locked value.
			LockPositionZ = false;
			UpdateTransform();
			LockPositionZ = true;
			_startingPositionZ = _transform.position.z;
		}
	}

	protected void UpdateTransform()
	{
		if (IgnoreRotation)
		{
			_transform.eulerAngles = ConstantRotation;
		}

		if (IgnoreScale)
		{
			Helper.SetGlobalScale(_transform, ConstantScale);
		}

		// Following is skipped for a root object, even in derived classes that track a separate
		// target.
		if (FollowWithOffset && _transform.parent != null)
		{
			// In the derived classes, choose to use either the standard Position or ScreenPosition of the target transform
			UpdatePosition();
		}

		if (LockPositionZ)
		{
			var position = _transform.position;
			position.z = _startingPositionZ;
			_transform.position = position;
		}
	}

	protected virtual void UpdatePosition()
	{
		var parentPos = _transform.parent.position;
		Helper.SetPositionWithPivot(_transform, parentPos, PositionFollowOffset);
	}
}
