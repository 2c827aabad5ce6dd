using System.Collections;
using System.Collections.Specialized;

namespace LitJson
{
	/// <summary>
	/// The value types a JSON node can hold; None is 0, so a new wrapper starts with no type.
	/// </summary>
	public enum JsonType
	{
		None = 0,
		Object = 1,
		Array = 2,
		String = 3,
		Int = 4,
		Long = 5,
		Double = 6,
		Boolean = 7
	}

	/// <summary>
	/// A JSON value that can act as a list, an ordered map or a single value; the Is properties
	/// show which one it is.
	/// </summary>
	public interface IJsonWrapper : IList, IOrderedDictionary
	{
		bool IsArray { get; }
		bool IsBoolean { get; }
		bool IsDouble { get; }
		bool IsInt { get; }
		bool IsLong { get; }
		bool IsObject { get; }
		bool IsString { get; }

		bool GetBoolean();
		double GetDouble();
		int GetInt();
		JsonType GetJsonType();
		long GetLong();
		string GetString();

		void SetBoolean(bool val);
		void SetDouble(double val);
		void SetInt(int val);
		void SetJsonType(JsonType type);
		void SetLong(long val);
		void SetString(string val);

		string ToJson();
		void ToJson(JsonWriter writer);
	}
}
