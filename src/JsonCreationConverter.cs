/*
 * Base Json.NET converter for polymorphic reading. ReadJson loads the whole JSON object and asks
 * the subclass's GetType which concrete type to create. It builds that type with its parameterless
 * constructor and populates it from the same JSON; writing is refused.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public abstract class JsonCreationConverter<T> : JsonConverter
{
    protected abstract Type GetType(Type objectType, JObject jObject);

    public override bool CanConvert(Type objectType)
    {
        return typeof(T).IsAssignableFrom(objectType);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        JObject jObject = JObject.Load(reader);
        Type type = GetType(objectType, jObject);
        var target = Activator.CreateInstance(type);
        // A fresh reader over the loaded JObject is needed because Load has already consumed the
        // original reader.
        serializer.Populate(jObject.CreateReader(), target);
        return target;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        throw new NotSupportedException("Writing is not supported by this converter.");
    }
}
