/*
 * Stand-in for JsonFx 1.x (JsonFx.Json: static JsonWriter.Serialize / JsonReader.Deserialize<T>),
 * written from EditSceneHandler.cs; the work is handed on to Newtonsoft.Json. Public fields and
 * read-write properties are written, in declaration order, compact and without loop handling, so equal
 * objects give equal text; byte[] is written as an array of numbers (base64 strings are also read).
 * Reading replaces member values instead of filling existing ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, JsonFxSettings.Settings);
        }
    }

    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings);
        }
    }

    internal static class JsonFxSettings
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new MemberResolver(),
            Converters = { new ByteArrayConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Formatting = Formatting.None,
        };

        class MemberResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return base.GetSerializableMembers(objectType).OrderBy(m => m.MetadataToken).ToList();
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, memberSerialization).Where(p => p.Writable).ToList();
            }
        }

        class ByteArrayConverter : JsonConverter<byte[]>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, byte[] value, JsonSerializer serializer)
            {
                writer.WriteStartArray();
                foreach (byte b in value)
                    writer.WriteValue((int)b);
                writer.WriteEndArray();
            }

            public override byte[] ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, byte[] existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                    return null;
                if (reader.TokenType == JsonToken.String)
                    return Convert.FromBase64String((string)reader.Value);
                return serializer.Deserialize<List<byte>>(reader).ToArray();
            }
        }
    }
}
