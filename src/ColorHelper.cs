using UnityEngine;

public static class ColorHelper
{
	// The two colors to use for text
	private static Color LightColor = new Color(0.992f, 0.992f, 0.992f, 1f);
	private static Color DarkColor = new Color(0.1137f, 0.1137f, 0.1137f, 1f);

	/// <summary>
	/// Automatically brighten or darken a color, depending on if the given color is dark or not.
	/// A positive number given in the 'percentageColorChange' will brighten a dark color, or darken a bright color equally much as if it was the other way around.
	/// </summary>
	/// <returns>The calculate downstate color.</returns>
	/// <param name="color">Color to brighten / darken</param>
	/// <param name="percentageColorChange">Percentage color change for brighening/darkening</param>
	public static Color AutoCalculateDownstateColor(Color color, float percentageColorChange)
	{
		if (!IsColorDark(color))
		{
			percentageColorChange *= -1;
		}
		return ChangeColorBrightness(color, percentageColorChange);
	}

	public static Color CalculateWhiteOrBlackOverlayColor(Color color)
	{
		if (IsColorDark(color))
		{
			return LightColor;
		}
		return DarkColor;
	}

	public static bool IsColorDark(Color color)
	{
		float r = color.r * 255;
		float g = color.g * 255;
		float b = color.b * 255;
		// Uses the Rec. 601 luma weights. A colour counts as dark when its luma is at most half.
		// For example, pure red gives 1 - 0.299 = 0.701, which is dark.
		float darkness = 255 - ((0.299f * r) + (0.587f * g) + (0.114f * b));
		darkness /= 255;

		if (darkness < 0.5f)
		{
			return false;
		}

		return true;
	}

	public static Color ChangeColorBrightness(Color color, float correctionFactor)
	{
		float red = color.r * 255;
		float green = color.g * 255;
		float blue = color.b * 255;

		// A negative factor scales toward black, so -0.2 keeps 80% of each channel. A positive
		// factor moves toward white, so 0.2 on 100 gives 100 + 155 × 0.2 = 131. Alpha is kept.
		if (correctionFactor < 0)
		{
			correctionFactor = 1 + correctionFactor;
			red *= correctionFactor;
			green *= correctionFactor;
			blue *= correctionFactor;
		}
		else
		{
			red = (255 - red) * correctionFactor + red;
			green = (255 - green) * correctionFactor + green;
			blue = (255 - blue) * correctionFactor + blue;
		}

		return new Color(red / 255, green / 255, blue / 255, color.a);
	}
}
