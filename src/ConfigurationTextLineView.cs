/*
 * Shows one header and value text pair. Both Text fields must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfigurationTextLineView : MonoBase
{
	public Text Header;
	public Text Value;

	public void Initialize(string headerText, string valueText)
	{
		Header.text = headerText;
        Value.text = valueText;
	}
}
