using System;
using System.Reflection;

namespace LitJson
{
	/// <summary>
	/// Describes one mapped member; IsField tells a field apart from a property.
	/// </summary>
	internal struct PropertyMetadata
	{
		public MemberInfo Info;
		public bool IsField;
		public Type Type;
	}

	/// <summary>
	/// The internal delegates work on plain objects, and the generic public ones are for user
	/// registration.
	/// </summary>
	internal delegate void ExporterFunc(object obj, JsonWriter writer);
	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

	internal delegate object ImporterFunc(object input);
	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

	/// <summary>
	/// Creates the wrapper object used when JSON is read into a tree.
	/// </summary>
	public delegate IJsonWrapper WrapperFactory();
}
