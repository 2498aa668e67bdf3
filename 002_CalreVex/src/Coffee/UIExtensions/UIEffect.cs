/*
 * Int enums for blur, color blend, effect area, image effect and shadow style options. Each one
 * starts at 0 with its first member.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
	public enum BlurMode
	{
		None,
		FastBlur,
		MediumBlur,
		DetailBlur,
	}

	public enum ColorMode
	{
		Multiply,
		Fill,
		Add,
		Subtract,
	}


	public enum EffectArea
	{
		RectTransform,
		Fit,
		Character,
	}

	public enum EffectMode
	{
		None,
		Grayscale,
		Sepia,
		Nega,
		Pixel,
	}

	public enum ShadowStyle
	{
		None,
		Shadow,
		Outline,
		Outline8,
		Shadow3,
	}
}
