using System;

/// <summary>
/// Fills the field by dropping an asset on it: what to take (GetType), under which folder and with which
/// file extension.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DragAndDropAttribute : Attribute
{
	public enum GetType
	{
		FilePath,
	}

	public GetType getType;
	public string rootPath;
	public string extension;

	public DragAndDropAttribute(GetType getType, string rootPath, string extension)
	{
		this.getType = getType;
		this.rootPath = rootPath;
		this.extension = extension;
	}
}
