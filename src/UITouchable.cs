/*
 * A Graphic with a clear color, so it draws nothing visible while still serving as a raycast
 * target.
 */
using UnityEngine.UI;

public class UITouchable : Graphic {
	protected override void Awake() {
		color = UnityEngine.Color.clear;
	}
}
