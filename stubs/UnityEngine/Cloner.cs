// Instantiate for the Unity engine stand-in: a deep copy of a GameObject tree whose serialized
// fields are copied, with references inside the tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate copies a GameObject tree in two passes: first it builds the copies and maps each
    /// original object and component to its copy, then it copies the fields through that map, so
    /// references inside the tree lead to the copies. Only after that does it name, place and
    /// notify the copies.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var roots = new List<GameObject>();
            Engine.DeferRefresh(() =>
            {
                GameObject copy = CopyTree(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                copy.name = source.name + "(Clone)";
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
                copy.transform.localScale = source.transform.lossyScale;
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component) ((Component)pair.Value).OnCloned((Component)pair.Key);
                roots.Add(copy);
            }, roots);
            return original is GameObject ? roots[0] : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.m_activeSelf = source.m_activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = go.AddComponentInternal(c.GetType());
                if (go.m_inScene) Engine.AddComponentToScene(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.m_parent = go.transform;
                go.transform.m_children.Add(childCopy.transform);
            }
            return go;
        }

        /// <summary>Copies what Unity serializes: for the engine's own types every field not marked
        /// NonSerialized; for scripts the public fields of serializable types.</summary>
        internal static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || (!engine && !Serialized(f))) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
            }
        }

        internal static bool Serialized(FieldInfo f)
        {
            // Private fields marked SerializeField are skipped here, though Unity copies them on
            // Instantiate.
            if (f.IsNotSerialized || !f.IsPublic) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            var obj = value as Object;
            if (!ReferenceEquals(obj, null)) { Object copy; return map.TryGetValue(obj, out copy) ? copy : obj; }
            var array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            if (value is IList && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsValueType || !type.IsSerializable || value is Delegate || type.Assembly == typeof(Object).Assembly) return value;
            // The copy takes the value's runtime type, so a field holding a subclass keeps that
            // subclass; Unity's serializer rebuilds plain serializable classes as the field's
            // declared type.
            object clone = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : FormatterServices.GetUninitializedObject(type);
            CopyFields(value, clone, type, map);
            return clone;
        }
    }
}
