using System;

/// <summary>
/// Shows the field in the inspector only while the named field holds the given value.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
public class ShowIfPropertyAttribute : Attribute
{
	public string propertyName;
	public object value;

	public ShowIfPropertyAttribute(string propertyName, object value)
	{
		this.propertyName = propertyName;
		this.value = value;
	}
}
