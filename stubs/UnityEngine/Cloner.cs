// Stand-in for the Unity engine's Instantiate: copies an object, its children and its components'
// serialized fields (public or [SerializeField]); references into the copied hierarchy point at the
// copies, and [Serializable] classes and lists are copied as Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static T Clone<T>(T original, Vector3? position = null, Quaternion? rotation = null) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copies = new List<(Component from, Component to)>();
            GameObject copy = Copy(source, null, map, copies);
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            foreach (var (from, to) in copies)
            {
                foreach (FieldInfo field in Fields(from.GetType()))
                {
                    field.SetValue(to, Value(field.GetValue(from), map));
                }
            }
            if (copy.activeInHierarchy)
            {
                Engine.Awaken(copy);
            }
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> copies)
        {
            // Copies keep the original's name, while Unity adds "(Clone)" to the name of the root
            // copy.
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            Transform t = copy.transform;
            t.SetParent(parent, false);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source.transform] = t;
            foreach (Component c in source.components.Skip(1))
            {
                var to = (Component)Activator.CreateInstance(c.GetType());
                to.owner = copy;
                copy.components.Add(to);
                map[c] = to;
                copies.Add((c, to));
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, t, map, copies);
            }
            return copy;
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        yield return f;
                    }
                }
            }
        }

        static object Value(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(Value(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(Value(item, map));
                    }
                    return newList;
            }
            Type type = value.GetType();
            // An object of a class without [Serializable] ends up shared by the original and the
            // copy, while Unity does not serialize such a field and leaves the copy with the value
            // its constructor gives.
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute)) || type == typeof(string))
            {
                return value;
            }
            object newValue = Activator.CreateInstance(type);
            foreach (FieldInfo field in Fields(type))
            {
                field.SetValue(newValue, Value(field.GetValue(value), map));
            }
            return newValue;
        }
    }
}
