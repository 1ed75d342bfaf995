// Part of the plain stand-in for the Unity engine: what Unity's serializer does for scripts —
// serialized fields never null (string "", empty List/array, new AnimationCurve, new
// [Serializable] class) — and Instantiate, which copies a hierarchy field by field and points
// references into the original hierarchy at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Custom classes nest at most 7 levels deep here, while Unity's serializer stops at a
        /// depth of 10.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Public or [SerializeField] instance fields of a serializable type, base classes included.</summary>
        internal static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields;
            if (fieldCache.TryGetValue(type, out fields)) return fields;
            fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (IsSerializable(f.FieldType)) fields.Add(f);
                }
            }
            fieldCache[type] = fields;
            return fields;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            // Only UnityEngine structs count as serializable value types here, so a field of a
            // custom [Serializable] struct is skipped, though Unity serializes such structs.
            return IsCustomClass(t) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static bool IsElement(Type t) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t); }

        static bool IsCustomClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        internal static void ApplyDefaults(object target) { ApplyDefaults(target, 0); }

        static void ApplyDefaults(object target, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType) value = Activator.CreateInstance(t);
                    else if (t == typeof(AnimationCurve) || IsCustomClass(t)) value = Activator.CreateInstance(t, true);
                    else continue;
                    f.SetValue(target, value);
                }
                if (IsCustomClass(t)) ApplyDefaults(value, depth + 1);
                else if (value is IList list && !typeof(Object).IsAssignableFrom(ElementType(t)))
                {
                    foreach (object item in list)
                    {
                        if (item != null && IsCustomClass(item.GetType())) ApplyDefaults(item, depth + 1);
                    }
                }
            }
        }

        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : t; }

        internal static void Copy(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (IsCustomClass(t) && depth < MaxDepth)
            {
                object copy = Activator.CreateInstance(t, true);
                Copy(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.Copy(original, copy, new Dictionary<object, object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>();
            List<Component> added = new List<Component>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(sourceRoot.transform, null, map, pairs, added);
            foreach (KeyValuePair<Component, Component> pair in pairs) Serialization.Copy(pair.Key, pair.Value, map, 0);
            root.name = sourceRoot.name + "(Clone)";

            Transform rootTransform = root.transform;
            if (position.HasValue)
            {
                rootTransform.localPosition = position.Value;
                rootTransform.localRotation = rotation.Value;
                if (parent != null) rootTransform.SetParent(parent, true);
            }
            else if (parent != null)
            {
                if (worldSpace)
                {
                    rootTransform.position = sourceRoot.transform.position;
                    rootTransform.rotation = sourceRoot.transform.rotation;
                    rootTransform.SetParent(parent, true);
                }
                else rootTransform.SetParentRaw(parent);
            }
            else
            {
                rootTransform.localPosition = sourceRoot.transform.position;
                rootTransform.localRotation = sourceRoot.transform.rotation;
            }

            Host.Spawned(added);
            return (Object)map[original];
        }

        static GameObject CloneObject(Transform source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, List<Component> added)
        {
            GameObject sourceObject = source.gameObject;
            GameObject copy = new GameObject(sourceObject.name, false);
            copy.layer = sourceObject.layer;
            copy.tag = sourceObject.tag;
            copy.activeFlag = sourceObject.activeFlag;
            map[sourceObject] = copy;
            foreach (Component c in sourceObject.components)
            {
                Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                map[c] = clone;
                pairs.Add(new KeyValuePair<Component, Component>(c, clone));
                added.Add(clone);
            }
            if (parent != null) copy.transform.SetParentRaw(parent);
            foreach (Transform child in source.children) CloneObject(child, copy.transform, map, pairs, added);
            return copy;
        }
    }
}
