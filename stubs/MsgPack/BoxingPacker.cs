// Stands in for the MsgPack library's BoxingPacker (untyped packing: maps as Hashtable, arrays as object[]); the MessagePack package does the work.
using System.Collections;
using MessagePack;

namespace MsgPack
{
	public class BoxingPacker
	{
		public byte[] Pack(object o)
		{
			return MessagePackSerializer.Serialize<object>(o, PackerResolver.Options);
		}

		public object Unpack(byte[] buf)
		{
			return Box(MessagePackSerializer.Deserialize<object>(buf, PackerResolver.Options));
		}

		private static object Box(object o)
		{
			if (o is IDictionary map) {
				var table = new Hashtable();
				foreach (DictionaryEntry entry in map) {
					table[entry.Key] = Box(entry.Value);
				}
				return table;
			}
			if (o is object[] array) {
				for (int i = 0; i < array.Length; i++) {
					array[i] = Box(array[i]);
				}
			}
			return o;
		}
	}
}
