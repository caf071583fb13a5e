using System;

/// <summary>
/// Marks a request packet class (a _PKT&lt;KEY&gt; packed by its DWRequestKey indexes).
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class DWRequestPacketAttribute : Attribute
{
}
