using System;

/// <summary>
/// Wire index of a response packet member (usually the member's KEY value).
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class DWResponseKeyAttribute : Attribute
{
	public int index;
	public PackType type;

	public DWResponseKeyAttribute(int index, PackType type = PackType.arrayH)
	{
		this.index = index;
		this.type = type;
	}
}
