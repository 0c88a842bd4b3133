using System;
using Newtonsoft.Json.Linq;

public class PageComponentDataConverter : JsonCreationConverter<PageComponent>
{
	protected override Type GetType(Type objectType, JObject jObject)
	{
		//Condition the conversion of the type string to allow for different case usage
		string typeString = (string)jObject.Property("type") ?? (string)jObject.Property("Type");
		// Matching ignores case, so "Media" and "media" both give a MediaComponent.
		typeString = typeString.ToLower();

		switch (typeString)
		{
			case "catalog":
			return typeof(CatalogComponent);
			case "media":
			return typeof(MediaComponent);
			default:
			throw new ApplicationException(string.Format(
				"The given PageComponent type {0} is not supported!", typeString));
		}
	}
}
