using System;
using Newtonsoft.Json.Linq;

/// <summary>
/// A custom converter that will create the desired MediaData objects based on the 'Type' string attribute
/// </summary>
public class MediaDataConverter : JsonCreationConverter<MediaData>
{
	/// <summary>
	/// Accepts "type" or "Type" in any case; an unknown value throws. A missing property fails at
	/// ToLower.
	/// </summary>
	protected override Type GetType(Type objectType, JObject jObject)
	{
        string typeString = (string)jObject.Property("type") ?? (string)jObject.Property("Type");
        typeString = typeString.ToLower();

		switch(typeString)
		{
		    case "document":
                case "pdf":
			    return typeof(PDFMedia);
		    case "image":
			    return typeof(ImageMedia);
		    case "video":
			    return typeof(VideoMedia);
		    case "model":
			    return typeof(ModelMedia);
		    default:
			    throw new ApplicationException(String.Format("The given Document Data type {0} is not supported!", typeString));
		}
	}

}
