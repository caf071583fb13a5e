using System;

/// <summary>
/// Orders the component after the given component type in the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ComponentOrderAttribute : Attribute
{
	public Type type;

	public ComponentOrderAttribute(Type type)
	{
		this.type = type;
	}
}
