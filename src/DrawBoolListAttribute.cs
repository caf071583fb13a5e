using System;

/// <summary>
/// Draws a bool as a choice of two texts: the one for true, the one for false.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DrawBoolListAttribute : Attribute
{
	public string trueText;
	public string falseText;

	public DrawBoolListAttribute(string trueText, string falseText)
	{
		this.trueText = trueText;
		this.falseText = falseText;
	}
}
