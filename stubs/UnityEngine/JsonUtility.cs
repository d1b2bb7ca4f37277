// Stand-in for the Unity engine: JSON of serialized fields, resources, paths and the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// Writes the fields Unity serializes (public or [SerializeField]). Engine objects are written
    /// as references ({"instanceID": n}) and read back as the same live objects.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return obj == null ? "" : Write(obj, 0).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        /// <summary>Into a new instance of a plain class; as in Unity, not of an engine object type.</summary>
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object obj = Cloning.NewInstance(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            Fill(JsonNode.Parse(json).AsObject(), objectToOverwrite);
        }

        /// <summary>Fields Unity leaves out, System.Guid and lists of it among them.</summary>
        static bool Skipped(Type type)
        {
            return typeof(Delegate).IsAssignableFrom(type) || typeof(Type).IsAssignableFrom(type) || type.IsInterface
                || type == typeof(object) || typeof(IDictionary).IsAssignableFrom(type)
                || (type.IsGenericType ? type.GetGenericArguments()[0] : type) == typeof(Guid);
        }

        static JsonObject Write(object obj, int depth)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            var node = new JsonObject();
            foreach (FieldInfo f in Cloning.SerializedFields(obj.GetType()))
            {
                if (!Skipped(f.FieldType)) node[f.Name] = Value(f.GetValue(obj), depth);
            }
            return node;
        }

        static JsonNode Value(object value, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return new JsonObject { ["instanceID"] = o ? o.GetInstanceID() : 0 };
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return JsonValue.Create(Convert.ToInt64(e));
                case float f: return JsonValue.Create(f);
                case double d: return JsonValue.Create(d);
                case IList list:
                    var array = new JsonArray();
                    foreach (object item in list) array.Add(Value(item, depth + 1));
                    return array;
            }
            if (value.GetType().IsPrimitive) return JsonValue.Create(Convert.ToInt64(value));
            return depth < 10 ? Write(value, depth + 1) : null;
        }

        static void Fill(JsonObject node, object obj)
        {
            foreach (FieldInfo f in Cloning.SerializedFields(obj.GetType()))
            {
                if (!Skipped(f.FieldType) && node.TryGetPropertyValue(f.Name, out JsonNode value)) f.SetValue(obj, Read(value, f.FieldType));
            }
            (obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object Read(JsonNode node, Type type)
        {
            Type nullable = Nullable.GetUnderlyingType(type);
            if (node == null) return type.IsValueType && nullable == null ? Activator.CreateInstance(type) : null;
            if (nullable != null) type = nullable;
            if (typeof(Object).IsAssignableFrom(type)) return Object.FromInstanceID((int)node["instanceID"]);
            if (type == typeof(string)) return (string)node;
            if (type.IsEnum) return Enum.ToObject(type, (long)node);
            if (type.IsPrimitive) return ((JsonValue)node).Deserialize(type);
            if (type.IsArray)
            {
                JsonArray items = node.AsArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Read(items[i], type.GetElementType()), i);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonNode item in node.AsArray()) list.Add(Read(item, type.GetGenericArguments()[0]));
                return list;
            }
            object obj = Cloning.NewInstance(type);
            Fill(node.AsObject(), obj);
            return obj;
        }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.json beside the program into a new T; null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            object obj = typeof(ScriptableObject).IsAssignableFrom(typeof(T)) ? ScriptableObject.CreateInstance(typeof(T)) : Cloning.NewInstance(typeof(T));
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), obj);
            return (T)obj;
        }
    }

    public static class Application
    {
        /// <summary>UNITY_PERSISTENT_DATA when set, else a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                // The folder comes from the environment variable or a fixed path under the home
                // folder. Unity's player instead builds this path from the company and product
                // names in its settings.
                return Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.WriteLine(exception); }
    }
}
