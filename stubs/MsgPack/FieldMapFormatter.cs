// Stands in for the MsgPack library's packing of a class by its fields, [NonSerialized] ones included (used by PackerResolver).
using System.Collections.Generic;
using System.Reflection;
using MessagePack;
using MessagePack.Formatters;

namespace MsgPack
{
	/// <summary>
	/// A class as a map of its public fields by name. The MsgPack library fills [NonSerialized] fields
	/// too (such as the skill slots of a unit), which the MessagePack package's own rules leave out.
	/// </summary>
	internal sealed class FieldMapFormatter<T> : IMessagePackFormatter<T>
	{
		private static readonly FieldInfo[] s_Fields = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public);

		public void Serialize(ref MessagePackWriter writer, T value, MessagePackSerializerOptions options)
		{
			if (value == null) {
				writer.WriteNil();
				return;
			}
			writer.WriteMapHeader(s_Fields.Length);
			foreach (FieldInfo field in s_Fields) {
				writer.Write(field.Name);
				MessagePackSerializer.Serialize(field.FieldType, ref writer, field.GetValue(value), options);
			}
		}

		public T Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			if (reader.TryReadNil()) {
				return default(T);
			}
			T value = (T)System.Activator.CreateInstance(typeof(T), true);
			if (reader.NextMessagePackType != MessagePackType.Map) {
				reader.Skip();
				return value;
			}
			int count = reader.ReadMapHeader();
			for (int i = 0; i < count; i++) {
				FieldInfo field = null;
				if (reader.NextMessagePackType == MessagePackType.String) {
					string name = reader.ReadString();
					field = System.Array.Find(s_Fields, f => f.Name == name);
				} else {
					reader.Skip();
				}
				if (field != null) {
					field.SetValue(value, MessagePackSerializer.Deserialize(field.FieldType, ref reader, options));
				} else {
					reader.Skip();
				}
			}
			return value;
		}
	}
}
