// Stands in for the MsgPack library's packing rules (used by ObjectPacker and BoxingPacker); the MessagePack package does the work.
using System;
using System.Reflection;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

namespace MsgPack
{
	/// <summary>
	/// Resolver of both packers: a type whose class or base class carries [MessagePackFormatter] gets
	/// that formatter (an open generic one is closed over the packed type), a class with a [NonSerialized]
	/// public field is packed by FieldMapFormatter, anything else by the contractless standard rules
	/// (public fields and properties by name).
	/// </summary>
	internal sealed class PackerResolver : IFormatterResolver
	{
		public static readonly PackerResolver Instance = new PackerResolver();

		public static readonly MessagePackSerializerOptions Options = MessagePackSerializerOptions.Standard
			.WithResolver(CompositeResolver.Create(Instance, ContractlessStandardResolver.Instance));

		public IMessagePackFormatter<T> GetFormatter<T>()
		{
			return Cache<T>.Formatter;
		}

		private static class Cache<T>
		{
			public static readonly IMessagePackFormatter<T> Formatter = Find();

			private static IMessagePackFormatter<T> Find()
			{
				for (Type type = typeof(T); type != null && type != typeof(object); type = type.BaseType) {
					var attr = type.GetCustomAttribute<MessagePackFormatterAttribute>(false);
					if (attr == null) {
						continue;
					}
					Type formatterType = attr.FormatterType;
					if (formatterType.IsGenericTypeDefinition) {
						formatterType = formatterType.MakeGenericType(typeof(T));
					}
					return (IMessagePackFormatter<T>)Activator.CreateInstance(formatterType, attr.Arguments ?? new object[0]);
				}
				if (typeof(T).IsClass && Array.Exists(typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public), f => f.IsNotSerialized)) {
					return new FieldMapFormatter<T>();
				}
				return null;
			}
		}
	}
}
