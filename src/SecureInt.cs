using System;
using Newtonsoft.Json;

/// <summary>
/// An int kept in a field of its own. It converts to and from int both ways, so the arithmetic
/// and comparisons callers write work on the int. In a packet it is written and read as the plain
/// number.
/// </summary>
[JsonConverter(typeof(SecureInt.Converter))]
public struct SecureInt
{
	int _value;

	public SecureInt(int value)
	{
		_value = value;
	}

	public int Get()
	{
		return _value;
	}

	public void Set(int value)
	{
		_value = value;
	}

	public static implicit operator SecureInt(int value)
	{
		return new SecureInt(value);
	}

	/// <summary>
	/// A float result stored back drops its fraction, as a cast to int does.
	/// </summary>
	public static implicit operator SecureInt(float value)
	{
		return new SecureInt((int)value);
	}

	public static implicit operator int(SecureInt value)
	{
		return value._value;
	}

	public override string ToString()
	{
		return _value.ToString();
	}

	public class Converter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(SecureInt);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue(((SecureInt)value)._value);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			return new SecureInt(Convert.ToInt32(reader.Value));
		}
	}
}
