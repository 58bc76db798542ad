using System;
using Newtonsoft.Json;

/// <summary>
/// A float kept in a field of its own. It converts to and from float both ways, so the arithmetic
/// and comparisons callers write work on the float. In a packet it is written and read as the
/// plain number.
/// </summary>
[JsonConverter(typeof(SecureFloat.Converter))]
public struct SecureFloat
{
	float _value;

	public SecureFloat(float value)
	{
		_value = value;
	}

	public float Get()
	{
		return _value;
	}

	public void Set(float value)
	{
		_value = value;
	}

	public static implicit operator SecureFloat(float value)
	{
		return new SecureFloat(value);
	}

	public static implicit operator float(SecureFloat value)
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
			return objectType == typeof(SecureFloat);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue(((SecureFloat)value)._value);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			return new SecureFloat(Convert.ToSingle(reader.Value));
		}
	}
}
