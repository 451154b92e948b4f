// Stand-in for the Unity engine: Resources.Load, reading prefabs and assets from Resources/<path>.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// A prefab is a GameObject (name, tag, active, position, components with their fields, children);
    /// an asset is an object of its "class" with its fields. A value names another resource by path, or
    /// an object inside the same prefab by "#Child/Path" ("#" alone for the root).
    /// </summary>
    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly JsonSerializerOptions json_options = new JsonSerializerOptions { IncludeFields = true };

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static Object Load(string path)
        {
            // Repeated loads of a path return the same object, as in Unity, but this cache is
            // never emptied, so changes to a loaded asset last for the whole process.
            if (loaded.TryGetValue(path, out Object found))
                return found;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
                return null;
            JsonElement json = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            if (json.TryGetProperty("components", out _))
            {
                List<(object, JsonElement)> fields = new List<(object, JsonElement)>();
                GameObject prefab = build(json, Path.GetFileName(path), fields);
                loaded[path] = prefab;
                foreach (var (target, values) in fields)
                {
                    set_fields(target, values, prefab);
                    foreach (FieldInfo field in Engine.serialized_fields(target.GetType()))
                        if (field.GetValue(target) == null && Engine.serializable_class(field.FieldType))
                            field.SetValue(target, RuntimeHelpers.GetUninitializedObject(field.FieldType));
                }
                return prefab;
            }
            Type type = find_type(json.GetProperty("class").GetString());
            Object asset = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? (Object)Activator.CreateInstance(type, true)
                : (Object)RuntimeHelpers.GetUninitializedObject(type);
            asset.name = Path.GetFileName(path);
            loaded[path] = asset;
            set_fields(asset, json, null);
            Engine.send(asset, "OnEnable", new object[0]);
            return asset;
        }

        static GameObject build(JsonElement json, string default_name, List<(object, JsonElement)> fields)
        {
            GameObject game_object = new GameObject(json.TryGetProperty("name", out JsonElement name) ? name.GetString() : default_name, false);
            if (json.TryGetProperty("tag", out JsonElement tag))
                game_object.tag = tag.GetString();
            if (json.TryGetProperty("active", out JsonElement active))
                game_object.set_active_quietly(active.GetBoolean());
            if (json.TryGetProperty("position", out JsonElement position))
                game_object.transform.position = (Vector3)convert(position, typeof(Vector3), null);
            foreach (JsonElement component in json.GetProperty("components").EnumerateArray())
                fields.Add((game_object.AddComponent(find_type(component.GetProperty("class").GetString())), component));
            if (json.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray())
                    build(child, "GameObject", fields).transform.SetParent(game_object.transform);
            return game_object;
        }

        static Type find_type(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                foreach (string space in new[] { "", "UnityEngine.", "UnityEngine.UI.", "UnityEngine.Networking." })
                    if (assembly.GetType(space + name) is Type type)
                        return type;
            throw new TypeLoadException("No type named " + name);
        }

        static void set_fields(object target, JsonElement values, GameObject prefab)
        {
            foreach (JsonProperty value in values.EnumerateObject())
            {
                if (value.Name == "class")
                    continue;
                for (Type t = target.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo field = t.GetField(value.Name, BindingFlags.DeclaredOnly | BindingFlags.Instance
                                                 | BindingFlags.Public | BindingFlags.NonPublic);
                    PropertyInfo property = t.GetProperty(value.Name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
                    if (field != null)
                        field.SetValue(target, convert(value.Value, field.FieldType, prefab));
                    else if (property != null)
                        property.SetValue(target, convert(value.Value, property.PropertyType, prefab));
                    else
                        continue;
                    break;
                }
            }
        }

        static object convert(JsonElement value, Type type, GameObject prefab)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = value.GetString();
                Object found = path.StartsWith("#") ? find_child(prefab, path.Substring(1)) : Load(path);
                GameObject game_object = found as GameObject;
                return game_object && typeof(Component).IsAssignableFrom(type) ? game_object.GetComponent(type) : found;
            }
            if (type.IsEnum)
                return Enum.Parse(type, value.GetString());
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                float[] xyz = value.EnumerateArray().Select(v => v.GetSingle()).Concat(new float[] { 0 }).ToArray();
                return type == typeof(Vector2) ? (object)new Vector2(xyz[0], xyz[1]) : new Vector3(xyz[0], xyz[1], xyz.Length > 2 ? xyz[2] : 0);
            }
            return JsonSerializer.Deserialize(value.GetRawText(), type, json_options);
        }

        static GameObject find_child(GameObject root, string path)
        {
            Transform current = root.transform;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
                current = current.children.First(c => c.name == part);
            return current.gameObject;
        }
    }
}
