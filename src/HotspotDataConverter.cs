/*
 * Picks the concrete Hotspot subclass for a JSON object from its "type" or "Type" property,
 * matched case-insensitively, so the base converter can create and fill that subclass.
 */
using System;
using Newtonsoft.Json.Linq;

public class HotspotDataConverter : JsonCreationConverter<Hotspot>
{
	protected override Type GetType(Type objectType, JObject jObject)
	{
		//Condition the conversion of the type string to allow for different case usage
		var typeString = (string)jObject.Property("type") ?? (string)jObject.Property("Type");

		// If neither property exists, typeString is null and ToLower throws before the switch is
		// reached.
		switch (typeString.ToLower())
		{
			case "hotspotalbum":
			return typeof(HotspotAlbum);
			case "hotspotvideo":
			return typeof(HotspotVideo);
			case "hotspoturl":
			return typeof(HotspotUrl);
			case "hotspotpopup":
			return typeof(HotspotPopUp);
			case "hotspotanimation":
			return typeof(HotspotAnimation);
			default:
			throw new ApplicationException(string.Format("The given Hotspot Data type {0} is not supported!", typeString));
		}
	}
}
