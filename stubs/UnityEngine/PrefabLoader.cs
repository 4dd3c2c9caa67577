// Stand-in for Unity's engine: prefab assets. Unity imports prefabs from the editor; here a prefab
// is a JSON file under the resources folder, built into an asset GameObject hierarchy by this loader.
//
// Prefab file format (Resources/<path>.prefab, loaded by Resources.Load<GameObject>("<path>")):
//
//   {
//     "name": "X",                      // object name (default: the file name; "GameObject" for children)
//     "layer": 5,                       // optional, default 0
//     "active": true,                   // optional activeSelf, default true
//     "position": [x, y, z],            // optional local position
//     "rotation": [ex, ey, ez],         // optional local rotation as euler angles in degrees
//     "scale": [x, y, z],               // optional local scale
//     "components": {                   // optional; one entry per component type
//       "TypeName": { "field": value, ... }
//     },
//     "children": [ { ...same... } ]    // optional
//   }
//
// - Component types are found by full name ("Ns.Type", nested "Ns.Outer+Inner" or "Ns.Outer.Inner")
//   or simple name across loaded assemblies (game code first, then the stand-ins). A type already on
//   the object (Transform, one added by [RequireComponent]) is filled rather than added twice.
// - Field names are serialized fields (public or [SerializeField], inherited); if there is none by
//   that name, a public settable property is used.
// - Values: numbers, strings, bools; enums by name ("A" or "A, B") or number; Vector2/3/4 and Color
//   as arrays ([r,g,b] or [r,g,b,a]); Quaternion as euler [x,y,z] or [x,y,z,w]; lists and arrays as
//   JSON arrays; a [Serializable] class or struct as a JSON object of its fields; null.
// - A GameObject, Transform or Component field takes a path from the prefab root ("Bar/Fill", "" for
//   the root), resolved after the whole hierarchy is built (a Component field takes the component of
//   that type on the object found).
// - An asset field (Material, Sprite, AudioClip, TextAsset, a prefab GameObject or a component on a
//   prefab...) takes "res:<Resources path>"; for non-GameObject/Component asset types the prefix may
//   be left out.
//
// After the fields are set, auto-wiring: each serialized field declared by game code (not by the
// stand-ins) of type GameObject, Transform or a concrete Component subclass that the file does not
// mention gets a new child named after the field: a plain child for GameObject/Transform, else a
// child carrying a new component of the field's type, itself auto-wired the same way. A component
// type (or subclass) already present on the object or its ancestors is not created again: the
// field stays null. A field the file sets to null stays null. Serialized list and array fields left
// null start empty. Then ISerializationCallbackReceiver.OnAfterDeserialize runs.
//
// The result is an asset: it is not in the scene, gets no callbacks and is not found by Find or
// FindObjectOfType; Object.Instantiate makes live copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        private static readonly JsonDocumentOptions _options =
            new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        /// <summary>
        /// Builds the prefab asset described by the file, or logs an error and returns null.
        /// </summary>
        internal static GameObject Load(string file, string defaultName)
        {
            EngineHost.Constructing++;
            try
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), _options);
                var described = new List<(Component, JsonElement)>();
                GameObject root = Build(doc.RootElement, null, defaultName, described, file);
                var mentioned = new Dictionary<Component, HashSet<string>>(ReferenceEqualityComparer.Instance);
                foreach ((Component component, JsonElement fields) in described)
                {
                    ApplyFields(component, fields, root, file);
                    mentioned[component] = fields.EnumerateObject().Select(p => p.Name).ToHashSet();
                }
                foreach (Component c in AllComponents(root))
                    AutoWire(c, mentioned);
                List<Component> all = AllComponents(root);
                foreach (Component c in all)
                    foreach (FieldInfo f in SerializedFields.Of(c.GetType()))
                        if (SerializedFields.ElementType(f.FieldType) != null && f.GetValue(c) == null)
                            f.SetValue(c, f.FieldType.IsArray
                                ? Array.CreateInstance(f.FieldType.GetElementType(), 0)
                                : Activator.CreateInstance(f.FieldType));
                SerializedFields.AfterDeserialize(all);
                return root;
            }
            catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException || ex is IOException)
            {
                Debug.LogError($"Prefab {file} cannot be read: {ex.Message}");
                return null;
            }
            finally
            {
                EngineHost.Constructing--;
            }
        }

        private static List<Component> AllComponents(GameObject root) =>
            root.SelfAndDescendants().SelectMany(go => go._components).Where(c => !(c is Transform)).ToList();

        private static GameObject Build(JsonElement node, Transform parent, string defaultName,
            List<(Component, JsonElement)> described, string file)
        {
            var go = new GameObject(node.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName);
            go.transform.SetParent(parent, false);
            if (node.TryGetProperty("layer", out JsonElement layer))
                go.layer = layer.GetInt32();
            if (node.TryGetProperty("active", out JsonElement active))
                go._activeSelf = active.GetBoolean();
            if (node.TryGetProperty("position", out JsonElement position))
                go.transform.localPosition = (Vector3)ConvertValue(position, typeof(Vector3), null, file);
            if (node.TryGetProperty("rotation", out JsonElement rotation))
                go.transform.localRotation = (Quaternion)ConvertValue(rotation, typeof(Quaternion), null, file);
            if (node.TryGetProperty("scale", out JsonElement scale))
                go.transform.localScale = (Vector3)ConvertValue(scale, typeof(Vector3), null, file);
            if (node.TryGetProperty("components", out JsonElement components))
                foreach (JsonProperty entry in components.EnumerateObject())
                {
                    Type type = FindType(entry.Name);
                    if (type == null)
                    {
                        Debug.LogError($"Prefab {file}: unknown component type '{entry.Name}'");
                        continue;
                    }
                    Component c = go._components.FirstOrDefault(x => x.GetType() == type) ?? go.AddComponent(type);
                    if (c != null && entry.Value.ValueKind == JsonValueKind.Object)
                        described.Add((c, entry.Value));
                }
            if (node.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray())
                    Build(child, go.transform, "GameObject", described, file);
            return go;
        }

        #region Fields

        /// <summary>
        /// Sets the target's serialized fields (or public properties) from a JSON object.
        /// </summary>
        internal static void ApplyFields(object target, JsonElement fields, GameObject root, string file)
        {
            Type type = target.GetType();
            foreach (JsonProperty entry in fields.EnumerateObject())
            {
                try
                {
                    FieldInfo field = SerializedFields.Of(type).FirstOrDefault(f => f.Name == entry.Name);
                    if (field != null)
                    {
                        field.SetValue(target, ConvertValue(entry.Value, field.FieldType, root, file));
                        continue;
                    }
                    PropertyInfo property = type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                        .FirstOrDefault(p => p.Name == entry.Name && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0);
                    if (property != null)
                        property.SetValue(target, ConvertValue(entry.Value, property.PropertyType, root, file));
                    else
                        Debug.LogError($"Prefab {file}: {type.Name} has no serialized field '{entry.Name}'");
                }
                catch (Exception ex) when (!(ex is OutOfMemoryException))
                {
                    Debug.LogError($"Prefab {file}: {type.Name}.{entry.Name} = {entry.Value.GetRawText()}: {ex.Message}");
                }
            }
        }

        private static object ConvertValue(JsonElement value, Type type, GameObject root, string file)
        {
            if (value.ValueKind == JsonValueKind.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string))
                return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            if (type == typeof(bool))
                return value.GetBoolean();
            if (type.IsEnum)
                return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString(), true) : Enum.ToObject(type, value.GetInt64());
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(value.GetDecimal(), type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Quaternion) || type == typeof(Color))
            {
                float[] a = value.EnumerateArray().Select(e => e.GetSingle()).ToArray();
                float At(int i, float fallback) => i < a.Length ? a[i] : fallback;
                if (type == typeof(Vector2))
                    return new Vector2(At(0, 0), At(1, 0));
                if (type == typeof(Vector3))
                    return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (type == typeof(Vector4))
                    return new Vector4(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
                if (type == typeof(Color))
                    return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
                return a.Length == 4 ? new Quaternion(a[0], a[1], a[2], a[3]) : Quaternion.Euler(At(0, 0), At(1, 0), At(2, 0));
            }
            if (typeof(Object).IsAssignableFrom(type))
                return Reference(value.GetString(), type, root, file);
            Type element = SerializedFields.ElementType(type);
            if (element != null)
            {
                List<object> items = value.EnumerateArray().Select(e => ConvertValue(e, element, root, file)).ToList();
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                    list.Add(item);
                return list;
            }
            if (value.ValueKind == JsonValueKind.Object)
            {
                object instance = type.IsValueType ? Activator.CreateInstance(type) : SerializedFields.NewInstance(type);
                ApplyFields(instance, value, root, file);
                return instance;
            }
            throw new FormatException($"cannot read it as {type.Name}");
        }

        /// <summary>
        /// "res:path" loads from Resources; otherwise a scene type is a path from the prefab root and
        /// an asset type a Resources path.
        /// </summary>
        private static Object Reference(string text, Type type, GameObject root, string file)
        {
            bool sceneType = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (text.StartsWith("res:") || !sceneType)
            {
                string path = text.StartsWith("res:") ? text.Substring(4) : text;
                Object asset = Resources.Load(path, type);
                if (asset == null)
                    Debug.LogError($"Prefab {file}: no resource '{path}' for a {type.Name}");
                return asset;
            }
            Transform found = root == null ? null : text.Length == 0 ? root.transform : root.transform.Find(text);
            Object result = found == null ? null : type == typeof(GameObject) ? found.gameObject : found.GetComponent(type);
            if (result == null)
                Debug.LogError($"Prefab {file}: no {type.Name} at path '{text}'");
            return result;
        }

        #endregion

        #region Auto-wiring

        private static void AutoWire(Component c, Dictionary<Component, HashSet<string>> mentioned)
        {
            Assembly stubs = typeof(Object).Assembly;
            foreach (FieldInfo field in SerializedFields.Of(c.GetType()))
            {
                Type type = field.FieldType;
                bool plain = type == typeof(GameObject) || type == typeof(Transform);
                bool component = typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
                                 && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
                if (field.DeclaringType.Assembly == stubs || !(plain || component)
                    || (mentioned.TryGetValue(c, out HashSet<string> names) && names.Contains(field.Name))
                    || !Object.IsNull(field.GetValue(c) as Object))
                    continue;
                if (component && OnChain(c.transform, type))
                    continue;
                var child = new GameObject(field.Name);
                child.transform.SetParent(c.transform, false);
                if (plain)
                {
                    field.SetValue(c, type == typeof(GameObject) ? (object)child : child.transform);
                    continue;
                }
                field.SetValue(c, child.AddComponent(type));
                foreach (Component added in child._components.ToArray())
                    if (!(added is Transform))
                        AutoWire(added, mentioned);
            }
        }

        private static bool OnChain(Transform t, Type type)
        {
            for (; t != null; t = t.parent)
                if (t.gameObject._components.Any(type.IsInstanceOfType))
                    return true;
            return false;
        }

        #endregion

        /// <summary>
        /// A component type by full or simple name, preferring game code over the stand-ins.
        /// </summary>
        private static Type FindType(string name)
        {
            if (_types.TryGetValue(name, out Type cached))
                return cached;
            try
            {
                Assembly.Load("Game");
            }
            catch (IOException)
            {
            }
            Assembly stubs = typeof(Object).Assembly;
            Type found = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == stubs || a.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name))
                .OrderBy(a => a.GetName().Name == "Game" ? 0 : a == stubs ? 2 : 1)
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        return ex.Types.Where(t => t != null).ToArray();
                    }
                })
                .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                .Where(t => t.FullName == name || t.FullName?.Replace('+', '.') == name || t.Name == name)
                .OrderBy(t => t.Name == name && t.FullName != name ? 1 : 0)
                .FirstOrDefault();
            if (found != null)
                _types[name] = found;
            return found;
        }
    }
}
