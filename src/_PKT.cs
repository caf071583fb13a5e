using MessagePack;

/// <summary>
/// Base of request packets: packed as an array holding each [DWRequestKey] member at its index.
/// KEY is the packet's key enum.
/// </summary>
[MessagePackFormatter(typeof(DWPacketFormatter<>))]
public abstract class _PKT<KEY> : RequestData_Base
{
}
