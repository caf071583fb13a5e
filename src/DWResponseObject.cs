using MessagePack;

/// <summary>
/// Base of response packets: read from an array into each [DWResponseKey] member by its index.
/// KEY is the packet's key enum. response_code and isSuccess come from ResponseData_Base.
/// </summary>
[MessagePackFormatter(typeof(DWPacketFormatter<>))]
public abstract class DWResponseObject<KEY> : ResponseData_Base
{
}
