/*
 * Stand-in for Unity's JsonUtility, with Unity's rules: public and [SerializeField] fields (not
 * properties), nested [Serializable] classes, arrays and lists, enums as numbers; fields missing
 * from the JSON keep their values; malformed JSON throws ArgumentException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            // Any type with a constructor is created here, MonoBehaviour types included, where
            // Unity refuses to create a MonoBehaviour or ScriptableObject through FromJson and
            // throws ArgumentException.
            object target = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        throw new ArgumentException("JSON must represent an object type.");
                    }
                    Fill(doc.RootElement, objectToOverwrite);
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Supported(f.FieldType)));
            }
            return fields;
        }

        private static bool Supported(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType && type.Namespace == "UnityEngine")
            {
                return true;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                return ElementType(element) == null && Supported(element);
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsInterface && !type.IsAbstract
                && !type.IsGenericType;
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        private static void Fill(JsonElement json, object target)
        {
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                if (json.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(target, Read(value, field.FieldType, field.GetValue(target)));
                }
            }
        }

        private static object Read(JsonElement value, Type type, object current)
        {
            if (type == typeof(string))
            {
                return value.ValueKind == JsonValueKind.String ? value.GetString() : value.ValueKind == JsonValueKind.Null ? null : value.GetRawText();
            }
            if (type == typeof(bool))
            {
                return value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.Number && value.GetDouble() != 0;
            }
            if (type.IsPrimitive || type.IsEnum)
            {
                double number = value.ValueKind == JsonValueKind.Number ? value.GetDouble()
                    : value.ValueKind == JsonValueKind.String && double.TryParse(value.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double parsed) ? parsed : 0;
                Type numeric = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                object converted = numeric == typeof(float) || numeric == typeof(double) ? Convert.ChangeType(number, numeric)
                    : Convert.ChangeType(Math.Truncate(number), numeric);
                return type.IsEnum ? Enum.ToObject(type, converted) : converted;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                var items = new List<object>();
                if (value.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in value.EnumerateArray())
                    {
                        items.Add(Read(item, element, null));
                    }
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            object target = current ?? Activator.CreateInstance(type, true);
            if (value.ValueKind == JsonValueKind.Object)
            {
                Fill(value, target);
            }
            return target;
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Write(writer, obj, obj.GetType());
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void Write(Utf8JsonWriter writer, object value, Type type)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float))
            {
                writer.WriteNumberValue((float)value);
            }
            else if (type == typeof(double))
            {
                writer.WriteNumberValue((double)value);
            }
            else if (type.IsPrimitive || type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (ElementType(type) != null)
            {
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        Write(writer, item, ElementType(type));
                    }
                }
                writer.WriteEndArray();
            }
            else
            {
                writer.WriteStartObject();
                value = value ?? Activator.CreateInstance(type, true);
                foreach (FieldInfo field in Fields(type))
                {
                    writer.WritePropertyName(field.Name);
                    Write(writer, field.GetValue(value), field.FieldType);
                }
                writer.WriteEndObject();
            }
        }
    }
}
