// Stand-in for the framework library's LabVIEW JSON converter (NationalInstruments.Skyline.MessageBus.JsonConverters).
// The LabVIEW form of a body differs from the default form only in its enums: numbers instead of names.
using System;
using Newtonsoft.Json;

namespace NationalInstruments.Skyline.MessageBus.JsonConverters
{
    public class LabviewJsonConverter : JsonConverter
    {
        public static readonly LabviewJsonConverter Instance = new LabviewJsonConverter();

        public override bool CanConvert(Type objectType)
        {
            return (Nullable.GetUnderlyingType(objectType) ?? objectType).IsEnum;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(Convert.ToInt64(value));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            if (reader.TokenType != JsonToken.Integer)
            {
                throw new JsonSerializationException($"Expected a number for {objectType.Name}, got {reader.TokenType}.");
            }
            return Enum.ToObject(Nullable.GetUnderlyingType(objectType) ?? objectType, Convert.ToInt64(reader.Value));
        }
    }
}
