// Stand-in for Unity's engine: Resources.Load and TextAsset, read from EngineHost.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets by path (without extension) from the resources folder: a GameObject from
    /// <c>path.prefab</c> (see PrefabLoader), a TextAsset from any other file of that name, and other
    /// asset types from a JSON file of field values if one exists, else as a blank placeholder named
    /// after the path. A prefab or text that no file describes loads as null. Assets are cached.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        private static readonly HashSet<string> _loading = new HashSet<string>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            path = path.Replace('\\', '/').Trim('/');
            bool prefabType = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (prefabType || type == typeof(Object))
            {
                GameObject prefab = Cached("GameObject:" + path, () =>
                {
                    string prefabFile = FindFile(path, true);
                    return prefabFile == null ? null : PrefabLoader.Load(prefabFile, LastPart(path));
                });
                if (prefab != null)
                    return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
                if (prefabType)
                    return null;
            }
            return Cached(type.FullName + ":" + path, () =>
            {
                string file = FindFile(path, false);
                Object asset;
                if (type == typeof(TextAsset) || type == typeof(Object))
                {
                    if (file == null)
                        return null;
                    asset = new TextAsset(File.ReadAllBytes(file));
                }
                else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    asset = (Object)SerializedFields.NewInstance(type);
                    if (file != null && File.ReadAllText(file).TrimStart().StartsWith("{"))
                        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                            PrefabLoader.ApplyFields(asset, doc.RootElement, null, file);
                }
                else
                    return null;
                asset.name = LastPart(path);
                return asset;
            });
        }

        internal static void ClearCache()
        {
            _cache.Clear();
            _loading.Clear();
        }

        private static T Cached<T>(string key, Func<T> load) where T : Object
        {
            if (_cache.TryGetValue(key, out Object cached) && cached != null)
                return (T)cached;
            if (!_loading.Add(key))
            {
                Debug.LogError($"Resources.Load: {key} refers to itself while loading");
                return null;
            }
            try
            {
                T loaded = load();
                if (loaded != null)
                    _cache[key] = loaded;
                return loaded;
            }
            finally
            {
                _loading.Remove(key);
            }
        }

        private static string LastPart(string path) => path.Substring(path.LastIndexOf('/') + 1);

        /// <summary>
        /// The file for a path: <c>path.prefab</c> when a prefab is wanted, else any other file whose
        /// name without extension is the last part (exact case preferred).
        /// </summary>
        private static string FindFile(string path, bool prefab)
        {
            int slash = path.LastIndexOf('/');
            string dir = Path.Combine(EngineHost.ResourcesPath, slash < 0 ? "" : path.Substring(0, slash));
            if (!Directory.Exists(dir))
                return null;
            string name = LastPart(path);
            string[] files = Directory.GetFiles(dir).Where(f =>
            {
                string ext = Path.GetExtension(f);
                return prefab ? ext == ".prefab" : ext != ".prefab" && ext != ".meta";
            }).ToArray();
            return files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
                   ?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// The contents of a text or binary file loaded from Resources.
    /// </summary>
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public byte[] bytes => _bytes;

        /// <summary>The bytes read as UTF-8, without a byte order mark.</summary>
        public string text
        {
            get
            {
                bool bom = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(_bytes, 3, _bytes.Length - 3) : Encoding.UTF8.GetString(_bytes);
            }
        }
    }
}
