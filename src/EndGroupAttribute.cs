using System;

/// <summary>
/// End of a group of fields in the inspector (begun by BeginGroup).
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class EndGroupAttribute : Attribute
{
}
