// Stand-in for the Unity engine's Instantiate (not the real engine): copies a whole hierarchy. Each
// component is a new instance with the fields the engine would serialize copied; references into
// the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies in two passes: CopyTree builds every object and component of the tree and maps each
    /// original to its copy, and only then are fields copied, so any reference into the tree finds
    /// its copy.
    /// </summary>
    static class Cloner
    {
        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.local_position = source.transform.position;
            copy.transform.local_rotation = source.transform.rotation;
            copy.transform.local_scale = source.transform.lossyScale;
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, pair.Value, c.GetType(), map);
            if (!Host.loading && copy.activeInHierarchy) Host.WakeTree(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            copy.active_self = source.active_self;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.local_position = source.transform.local_position;
            copy.transform.local_rotation = source.transform.local_rotation;
            copy.transform.local_scale = source.transform.local_scale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(made);
                map[c] = made;
            }
            for (int i = 0; i < source.transform.childCount; i++)
                copy.transform.Adopt(CopyTree(source.transform.GetChild(i).gameObject, map).transform);
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            bool engine = type.Assembly == typeof(Object).Assembly;
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsValueType || value is string) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(Copy(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map);
                return copy;
            }
            // Unity gives an unserialized class field the new component's own initial value, while
            // here the copy shares the original's object.
            return value;
        }
    }
}
