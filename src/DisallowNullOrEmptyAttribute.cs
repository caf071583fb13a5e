using System;

/// <summary>
/// Marks a field that must be set (not null or empty) in the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DisallowNullOrEmptyAttribute : Attribute
{
}
