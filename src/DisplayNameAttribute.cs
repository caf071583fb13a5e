using System;

/// <summary>
/// Name shown for the field in the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DisplayNameAttribute : Attribute
{
	public string name;

	public DisplayNameAttribute(string name)
	{
		this.name = name;
	}
}
