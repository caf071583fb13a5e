using System;

/// <summary>
/// Marks a response packet class (a DWResponseObject&lt;KEY&gt; read by its DWResponseKey indexes).
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class DWResponsePacketAttribute : Attribute
{
}
