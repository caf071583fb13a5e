using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Text measuring of NGUIText as the labels print: lines and sizes, with the font scale and the pixel density
/// of the screen.
/// </summary>
public static class CMNNGUIText
{
	public static float fontScale = 1f;
	public static float pixelDensity = 1f;

	/// <summary>
	/// The lines of an already wrapped text.
	/// </summary>
	public static List<string> CalculatePrintedLines(string text)
	{
		return new List<string>(string.IsNullOrEmpty(text) ? new string[0] : text.Split('\n'));
	}

	public static Vector2 CalculatePrintedSize(string text)
	{
		return NGUIText.CalculatePrintedSize(text) * fontScale;
	}
}
