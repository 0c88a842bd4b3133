/*
 * Sets a sprite on the Image and sizes the LayoutElement to the sprite's aspect ratio. The height
 * from Awake limits the height, maxWidth limits the width, and 50 units of extra width are added.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class UILayoutImage : MonoBehaviour {
	public float maxWidth = 0f;
	private float _currentMaxY = 0f;

	private LayoutElement _layoutElem;
	private Image _imageComp;
	
	void Awake() {
		_imageComp = GetComponent<Image>();
		_layoutElem = GetComponent<LayoutElement>();

		_currentMaxY = _layoutElem.preferredHeight;
	}
	
	public void SetImage(Sprite sp)
	{
		_imageComp.sprite = sp;
		
		Vector3 extents = sp.bounds.extents;
		float spWidthDivHeight = extents.x/extents.y;
		
		// For example, a 2:1 sprite with height limit 100 and maxWidth 150 needs 200, which is
		// over 150, so the width becomes 200 and the height 75.
		if(spWidthDivHeight * _currentMaxY  > maxWidth)
		{
			_layoutElem.preferredWidth = maxWidth + 50f;
			_layoutElem.preferredHeight = maxWidth / spWidthDivHeight;
		}
		else
		{
			_layoutElem.preferredWidth = spWidthDivHeight * _currentMaxY + 50f;
			_layoutElem.preferredHeight = _currentMaxY;
		}
	}
}
