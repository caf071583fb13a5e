// Stands in for the MsgPack library's ObjectPacker (typed packing of request/response objects); the MessagePack package does the work.
using System.Collections;
using MessagePack;

namespace MsgPack
{
	public class ObjectPacker
	{
		public byte[] Pack(object o)
		{
			return MessagePackSerializer.Serialize(o.GetType(), o, PackerResolver.Options);
		}

		public T Unpack<T>(byte[] buf)
		{
			// An empty array reads like an empty map unless T is a list: a T whose members keep their defaults.
			if (buf.Length == 1 && buf[0] == MessagePackCode.MinFixArray && !typeof(IEnumerable).IsAssignableFrom(typeof(T))) {
				buf = new byte[] { MessagePackCode.MinFixMap };
			}
			return MessagePackSerializer.Deserialize<T>(buf, PackerResolver.Options);
		}
	}
}
