using System;

/// <summary>
/// Keeps the value between min and max in the inspector; slider draws it as a slider.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class FloatClampAttribute : Attribute
{
	public float min;
	public float max;
	public bool slider;

	public FloatClampAttribute(float min, float max = float.MaxValue, bool slider = false)
	{
		this.min = min;
		this.max = max;
		this.slider = slider;
	}
}
