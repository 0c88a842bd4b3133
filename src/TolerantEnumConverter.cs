/*
 * Json.NET converter for enums and nullable enums that does not fail on unmatched input. A string
 * matches an enum name ignoring case, and an integer must be a defined value. Anything else gives
 * null for nullables, or for plain enums a member named Unknown, else the first declared name.
 * Writing emits the value's name as a string.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
	
class TolerantEnumConverter : JsonConverter
{
	public override bool CanConvert(Type objectType)
	{
		Type type = IsNullableType(objectType) ? Nullable.GetUnderlyingType(objectType) : objectType;
		return type.IsEnum;
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		bool isNullable = IsNullableType(objectType);
		Type enumType = isNullable ? Nullable.GetUnderlyingType(objectType) : objectType;

		string[] names = Enum.GetNames(enumType);

		if (reader.TokenType == JsonToken.String)
		{
			string enumText = reader.Value.ToString();

			if (!string.IsNullOrEmpty(enumText))
			{
				string match = names.FirstOrDefault(n => string.Equals(n, enumText, StringComparison.OrdinalIgnoreCase));
				if (match != null)
				{
					return Enum.Parse(enumType, match);
				}
			}
		}
		else if (reader.TokenType == JsonToken.Integer)
		{
			int enumVal = System.Convert.ToInt32(reader.Value);
			// The cast to int[] needs an int-backed enum; other underlying types make it throw.
			int[] values = (int[])Enum.GetValues(enumType);

			if (values.Contains(enumVal))
			{
				return Enum.Parse(enumType, enumVal.ToString());
			}
		}

		if (!isNullable)
		{
			string defaultName = names.FirstOrDefault(n => string.Equals(n, "Unknown", StringComparison.OrdinalIgnoreCase)) ?? names.First();
			return Enum.Parse(enumType, defaultName);
		}

		return null;
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		writer.WriteValue(value.ToString());
	}

	private bool IsNullableType(Type t)
	{
		return t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Nullable<>));
	}
}
