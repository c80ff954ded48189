/*
 * A converter factory that accepts every type and wraps each value as {"$type", "$value"}, so a
 * value written through a property declared as object keeps its runtime type. CreateConverter
 * builds a TypedConverter<T> for the requested type. Write names value.GetType() through
 * BosSerializer.GetTypeName and serialises the value as that runtime type. Read resolves the name
 * through BosSerializer.ResolveType and deserialises $value as the resolved type.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BOSCommon.Helpers.Serialization.Converters
{
    /// <summary>
    /// Writes a value together with its runtime type ({"$type": "Namespace.Type, Assembly",
    /// "$value": ...}), so a property declared as object (a schedule's value, function
    /// arguments) reads back as the type it was written with.
    /// </summary>
    public class TypePreservingConverter : JsonConverterFactory
    {
        public override bool CanConvert(Type typeToConvert)
        {
            return true;
        }

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            return (JsonConverter)Activator.CreateInstance(typeof(TypedConverter<>).MakeGenericType(typeToConvert));
        }

        private class TypedConverter<T> : JsonConverter<T>
        {
            public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                // A JSON null reads as default(T): null for reference types, zero for value types.
                if (reader.TokenType == JsonTokenType.Null)
                {
                    return default;
                }
                using (JsonDocument document = JsonDocument.ParseValue(ref reader))
                {
                    JsonElement root = document.RootElement;
                    // JSON without a $type property, or that is not an object, is read as a plain
                    // T, so unwrapped data still loads.
                    if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("$type", out JsonElement typeName))
                    {
                        return JsonSerializer.Deserialize<T>(root.GetRawText(), options);
                    }
                    // An unresolvable type name falls back to T.
                    Type type = BosSerializer.ResolveType(typeName.GetString()) ?? typeof(T);
                    // A missing $value is read as JSON null.
                    string value = root.TryGetProperty("$value", out JsonElement element) ? element.GetRawText() : "null";
                    return (T)JsonSerializer.Deserialize(value, type, options);
                }
            }

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                if (value == null)
                {
                    writer.WriteNullValue();
                    return;
                }
                writer.WriteStartObject();
                // The runtime type is written, not T, so a boxed int in an object property is
                // recorded as an int.
                writer.WriteString("$type", BosSerializer.GetTypeName(value.GetType()));
                writer.WritePropertyName("$value");
                JsonSerializer.Serialize(writer, value, value.GetType(), options);
                writer.WriteEndObject();
            }
        }
    }
}
