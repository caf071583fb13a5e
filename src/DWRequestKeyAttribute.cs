using System;

/// <summary>
/// Wire index of a request packet member (usually the member's KEY value).
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class DWRequestKeyAttribute : Attribute
{
	public int index;
	public PackType type;

	public DWRequestKeyAttribute(int index, PackType type)
	{
		this.index = index;
		this.type = type;
	}
}
