// Stand-in for the Unity engine's JsonUtility, on System.Text.Json: the fields Unity serializes
// (public or [SerializeField]), enums as numbers, engine object references left out.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Serializes through System.Text.Json, replacing each object type's properties with the fields
    /// Cloner.Fields returns and skipping any field that is an engine Object or holds elements of
    /// one.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } },
        };

        static void UnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            info.Properties.Clear();
            foreach (FieldInfo field in Cloner.Fields(info.Type))
            {
                Type type = field.FieldType;
                if (typeof(Object).IsAssignableFrom(type) || typeof(Object).IsAssignableFrom(type.GetElementType() ?? (type.IsGenericType ? type.GetGenericArguments()[0] : type)))
                {
                    continue;
                }
                JsonPropertyInfo property = info.CreateJsonPropertyInfo(type, field.Name);
                property.Get = field.GetValue;
                property.Set = field.SetValue;
                info.Properties.Add(property);
            }
        }

        public static string ToJson(object obj)
        {
            return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            return string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, options);
        }
    }
}
