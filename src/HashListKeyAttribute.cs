using System;

/// <summary>
/// Marks the field that is the key of the elements of a HashList.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class HashListKeyAttribute : Attribute
{
	public bool unique;

	public HashListKeyAttribute(bool unique)
	{
		this.unique = unique;
	}
}
