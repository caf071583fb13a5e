/*
 * Packs and reads T by reflection, without attributes on T itself. The key-member table is built
 * once for each closed T on first use. Serialize writes that table in index order. Deserialize
 * fills members by array position or by map name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MessagePack;
using MessagePack.Formatters;

/// <summary>
/// Packs a packet class (_PKT&lt;KEY&gt;, DWResponseObject&lt;KEY&gt;) as a MessagePack array holding each
/// DWRequestKey/DWResponseKey member at its index (nil where no member has the index), and reads such
/// an array back. A map is read into the members of the same name, so an empty one leaves the
/// defaults.
/// </summary>
public class DWPacketFormatter<T> : IMessagePackFormatter<T>
{
	private const BindingFlags MEMBER_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>
	/// Key members by index; null where no member has that index.
	/// </summary>
	private static readonly MemberInfo[] s_KeyMembers = CollectKeyMembers();

	public void Serialize(ref MessagePackWriter writer, T value, MessagePackSerializerOptions options)
	{
		// A null packet becomes nil, which Deserialize turns back into default(T).
		if (value == null) {
			writer.WriteNil();
			return;
		}
		// The array length is the highest key index plus one, so index gaps go out as nil.
		writer.WriteArrayHeader(s_KeyMembers.Length);
		foreach (MemberInfo member in s_KeyMembers) {
			if (member == null) {
				writer.WriteNil();
			} else {
				// Uses the member's declared type, not the value's runtime type.
				MessagePackSerializer.Serialize(MemberType(member), ref writer, GetValue(member, value), options);
			}
		}
	}

	public T Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
	{
		if (reader.TryReadNil()) {
			return default(T);
		}
		// Passing true lets a non-public parameterless constructor be used.
		T packet = (T)Activator.CreateInstance(typeof(T), true);
		if (reader.NextMessagePackType == MessagePackType.Map) {
			int count = reader.ReadMapHeader();
			for (int i = 0; i < count; i++) {
				MemberInfo member = null;
				if (reader.NextMessagePackType == MessagePackType.String) {
					string name = reader.ReadString();
					member = (MemberInfo)typeof(T).GetField(name) ?? typeof(T).GetProperty(name);
				} else {
					// The value of a non-string key is still skipped, because member stays null,
					// so the reader stays on the next pair.
					reader.Skip();
				}
				ReadMember(ref reader, options, member, packet);
			}
		} else {
			int count = reader.ReadArrayHeader();
			for (int i = 0; i < count; i++) {
				// Elements past the known indices are skipped. Missing ones keep their defaults.
				ReadMember(ref reader, options, i < s_KeyMembers.Length ? s_KeyMembers[i] : null, packet);
			}
		}
		return packet;
	}

	private static void ReadMember(ref MessagePackReader reader, MessagePackSerializerOptions options, MemberInfo member, T packet)
	{
		// A read-only property has its value skipped.
		if (member is PropertyInfo property && property.CanWrite) {
			property.SetValue(packet, MessagePackSerializer.Deserialize(property.PropertyType, ref reader, options));
		} else if (member is FieldInfo field) {
			field.SetValue(packet, MessagePackSerializer.Deserialize(field.FieldType, ref reader, options));
		} else {
			reader.Skip();
		}
	}

	private static MemberInfo[] CollectKeyMembers()
	{
		var list = new List<MemberInfo>();
		foreach (MemberInfo member in typeof(T).GetMembers(MEMBER_FLAGS)) {
			var requestKey = member.GetCustomAttribute<DWRequestKeyAttribute>();
			var responseKey = member.GetCustomAttribute<DWResponseKeyAttribute>();
			// When a member has both attributes, the request key index wins.
			int index = requestKey != null ? requestKey.index : responseKey != null ? responseKey.index : -1;
			if (index < 0) {
				continue;
			}
			// Pads with nulls up to the index. A member whose index was already used replaces the
			// earlier one.
			while (list.Count <= index) {
				list.Add(null);
			}
			list[index] = member;
		}
		return list.ToArray();
	}

	private static Type MemberType(MemberInfo member)
	{
		return member is PropertyInfo property ? property.PropertyType : ((FieldInfo)member).FieldType;
	}

	private static object GetValue(MemberInfo member, T packet)
	{
		return member is PropertyInfo property ? property.GetValue(packet) : ((FieldInfo)member).GetValue(packet);
	}
}
