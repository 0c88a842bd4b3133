/*
 * Describes a model animation by id, display name, play behaviour and repeat count, which defaults
 * to 3.
 */
using JetBrains.Annotations;

public class ModelAnimation
{
	public enum eBehaviour
	{
		FORWARD,
		FORWARD_REVERSE
	}

	[UsedImplicitly]
	public long Id;

	[UsedImplicitly]
	public string DisplayName;

	[UsedImplicitly]
	public ModelAnimation.eBehaviour AnimateBehavior;

	[UsedImplicitly]
	public int TimesToAnimate = 3;
}
