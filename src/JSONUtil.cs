using LitJson;

/// <summary>
/// Reads fields of the JSON objects that the platform SDK sends back to PlatformContext.
/// </summary>
public class JSONUtil
{
	static bool Has(JsonData data, string key)
	{
		return data != null && data.IsObject && ((System.Collections.IDictionary)data).Contains(key) && data[key] != null;
	}

	/// <summary>
	/// The field as an int; defaultValue when it is missing or not a number.
	/// </summary>
	public static int GetIntValue(JsonData data, string key, int defaultValue)
	{
		if (!Has(data, key))
		{
			return defaultValue;
		}
		JsonData value = data[key];
		if (value.IsInt)
		{
			return (int)value;
		}
		if (value.IsLong)
		{
			return (int)(long)value;
		}
		if (value.IsDouble)
		{
			return (int)(double)value;
		}
		int result;
		if (value.IsString && int.TryParse((string)value, out result))
		{
			return result;
		}
		return defaultValue;
	}

	/// <summary>
	/// The field as text; null when it is missing.
	/// </summary>
	public static string GetStringValue(JsonData data, string key)
	{
		if (!Has(data, key))
		{
			return null;
		}
		JsonData value = data[key];
		if (value.IsString)
		{
			return (string)value;
		}
		return value.ToString();
	}
}
