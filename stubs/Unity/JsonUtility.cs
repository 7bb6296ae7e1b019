// Stand-in for Unity's JsonUtility, handed on to System.Text.Json: it reads and writes the fields that Unity
// serializes (public or [SerializeField], not [NonSerialized]), enums as numbers, lists and arrays, nested
// [Serializable] classes; references to engine objects are not written.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// An array or list handed to ToJson is written here as a JSON array, while Unity's
        /// JsonUtility writes such a top-level value as an empty object.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint = false)
            => obj == null ? "" : Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });

        /// <summary>
        /// A top-level JSON array is read here into the array or List type asked for, while Unity's
        /// JsonUtility needs an object at the top level and throws otherwise.
        /// </summary>
        public static T FromJson<T>(string json) => (T)Read(JsonNode.Parse(json), typeof(T), null);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => Read(JsonNode.Parse(json), objectToOverwrite.GetType(), objectToOverwrite);

        static IEnumerable<System.Reflection.FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && !Cloner.IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Cloner.Campos))
                    if (Cloner.Serialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType)) yield return f;
        }

        static JsonNode Write(object v, Type type)
        {
            if (type == typeof(string)) return JsonValue.Create((string)v ?? "");
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt32(v));
            if (type.IsPrimitive) return JsonValue.Create(JsonSerializer.SerializeToElement(v, type));
            if (v is IList list)
            {
                var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var arr = new JsonArray();
                foreach (var e in list) arr.Add(Write(e, elem));
                return arr;
            }
            v ??= Cloner.New(type);
            var o = new JsonObject();
            foreach (var f in Fields(type)) o[f.Name] = Write(f.GetValue(v), f.FieldType);
            return o;
        }

        static object Read(JsonNode n, Type type, object existing)
        {
            if (type == typeof(string)) return n?.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n?.ToJsonString() ?? "";
            if (n == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum) return n.GetValueKind() == JsonValueKind.String ? Enum.Parse(type, n.GetValue<string>()) : Enum.ToObject(type, n.GetValue<long>());
            if (type.IsPrimitive) return n.Deserialize(type);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (var e in n.AsArray()) items.Add(Read(e, elem, null));
                if (type.IsArray)
                {
                    var arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Cloner.New(type);
                foreach (var i in items) list.Add(i);
                return list;
            }
            var obj = existing ?? Cloner.New(type);
            var json = n.AsObject();
            foreach (var f in Fields(type))
                if (json.TryGetPropertyValue(f.Name, out var value)) f.SetValue(obj, Read(value, f.FieldType, null));
            return obj;
        }
    }
}
