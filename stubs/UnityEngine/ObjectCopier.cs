// Stand-in for Unity's engine: what Unity's serializer does for Object.Instantiate (deep copy of a
// hierarchy, serialized fields copied, references inside the copy remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Which fields Unity serializes: public or [SerializeField], inherited, not static, readonly or
    /// [NonSerialized], of a type Unity can serialize. Stand-in components (declared in this
    /// assembly) stand for engine state that Unity keeps whole, so all their fields count; the
    /// engine's own bookkeeping in Component, Behaviour, MonoBehaviour and Transform does not.
    /// </summary>
    internal static class SerializedFields
    {
        private const BindingFlags DeclaredInstance =
            BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly Dictionary<Type, FieldInfo[]> _cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Of(Type type)
        {
            if (!_cache.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform))
                        continue;
                    bool standIn = t.Assembly == typeof(Object).Assembly;
                    list.AddRange(t.GetFields(DeclaredInstance).Where(f => !f.IsInitOnly && !f.IsNotSerialized
                        && (f.IsPublic || standIn || f.IsDefined(typeof(SerializeField), false)) && CanSerialize(f.FieldType)));
                }
                _cache[type] = fields = list.ToArray();
            }
            return fields;
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

        internal static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            Type element = ElementType(t);
            if (element != null)
                return (!t.IsArray || t.GetArrayRank() == 1) && ElementType(element) == null && CanSerialize(element);
            // Every non-nullable struct counts as serializable here, with or without
            // [Serializable]; Unity serializes a custom struct only when it is marked
            // [Serializable].
            if (t.IsValueType)
                return Nullable.GetUnderlyingType(t) == null;
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && (t.Attributes & TypeAttributes.Serializable) != 0
                   && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
        }

        internal static object NewInstance(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void AfterDeserialize(IEnumerable<Component> components)
        {
            foreach (ISerializationCallbackReceiver receiver in components.OfType<ISerializationCallbackReceiver>())
            {
                try
                {
                    receiver.OnAfterDeserialize();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
    }

    /// <summary>
    /// Object.Instantiate: copies a GameObject hierarchy (new objects and components, so field
    /// initializers run), copies serialized fields, remaps references into the copy, then the copy
    /// goes live (Awake/OnEnable where active). Other objects are copied field by field.
    /// </summary>
    internal static class ObjectCopier
    {
        private const int MaxDepth = 10;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return CopyAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            EngineHost.Constructing++;
            try
            {
                copy = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (!(pair.Key is Component from) || from is Transform)
                        continue;
                    if (from is ISerializationCallbackReceiver receiver)
                        receiver.OnBeforeSerialize();
                    CopyFields(from, pair.Value, map, 0);
                }
                SerializedFields.AfterDeserialize(map.Values.OfType<Component>());

                copy.name = source.name + "(Clone)";
                Transform t = copy.transform;
                if (position.HasValue)
                {
                    t.SetParent(parent, false);
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent != null && !worldSpace)
                {
                    t.SetParent(parent, false);
                }
                else
                {
                    t.localPosition = source.transform.position;
                    t.localRotation = source.transform.rotation;
                    t.SetParent(parent, true);
                }
            }
            finally
            {
                EngineHost.Constructing--;
            }
            EngineHost.GoLive(copy);
            return original is Component ? map[original] : copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, _activeSelf = source._activeSelf };
            Transform from = source.transform, to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[source] = go;
            map[from] = to;
            foreach (Component c in source._components.ToArray())
            {
                if (c is Transform)
                    continue;
                Component copy = go.AttachNew(c.GetType());
                if (c is Behaviour behaviour)
                    ((Behaviour)copy)._enabled = behaviour._enabled;
                map[c] = copy;
            }
            foreach (Transform child in from._children.ToArray())
                CloneTree(child.gameObject, map).transform.SetParent(to, false);
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields.Of(from.GetType()))
                field.SetValue(to, CopyValue(field.GetValue(from), map, depth));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null field stays null in the copy; Unity's serializer does not keep null for
                // these, so there the copy gets an empty array or list, or a new instance of a
                // serializable class.
                case null:
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    return newArray;
                case IList list when SerializedFields.IsList(list.GetType()):
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                        newList.Add(CopyValue(item, map, depth));
                    return newList;
            }
            // A struct is returned as the same boxed value, so any list, array or class object
            // inside it ends up shared between original and copy; Unity's serializer copies such
            // contents by value.
            if (value.GetType().IsValueType)
                return value;
            if (depth >= MaxDepth)
                return null;
            object copy = SerializedFields.NewInstance(value.GetType());
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        /// <summary>
        /// A copy of an asset (material, texture, ...): every field copied, collections as new ones.
        /// </summary>
        private static Object CopyAsset(Object original)
        {
            Type type = original.GetType();
            var copy = (Object)SerializedFields.NewInstance(type);
            for (Type t = type; t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object value = field.GetValue(original);
                    if (value is Array array)
                        value = array.Clone();
                    else if (value is IList list && SerializedFields.IsList(value.GetType()))
                        value = Activator.CreateInstance(value.GetType(), list);
                    field.SetValue(copy, value);
                }
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
