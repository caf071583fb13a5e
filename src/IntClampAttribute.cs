using System;

/// <summary>
/// Keeps the value between min and max in the inspector; slider draws it as a slider.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class IntClampAttribute : Attribute
{
	public int min;
	public int max;
	public bool slider;

	public IntClampAttribute(int min, int max = int.MaxValue, bool slider = false)
	{
		this.min = min;
		this.max = max;
		this.slider = slider;
	}
}
