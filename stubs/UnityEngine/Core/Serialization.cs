// Stand-in for the Unity engine: serialized-field rules (null filling on new components, field copying for Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Nested serializable classes stop at depth 7 here, whereas Unity's serialization depth
        /// limit is 10.
        /// </summary>
        const int MaxDepth = 7;

        static readonly Type[] coreBases = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static IEnumerable<FieldInfo> Fields(Type type, bool engineState = false)
        {
            for (var t = type; !coreBases.Contains(t); t = t.BaseType)
            {
                bool all = engineState && t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (all ? !f.IsInitOnly : (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && IsSerializable(f.FieldType))
                        yield return f;
            }
        }

        static bool IsSerializableClass(Type t)
        {
            return (t.IsClass || t.IsValueType && !t.IsPrimitive && !t.IsEnum) && !t.IsAbstract && !t.IsGenericType
                && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static bool IsSerializable(Type t, bool allowList = true)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            var e = ElementType(t);
            if (e != null) return allowList && IsSerializable(e, false);
            return IsSerializableClass(t);
        }

        internal static void FillNulls(object target, int depth = 0)
        {
            if (depth > MaxDepth) return;
            foreach (var f in Fields(target.GetType()))
            {
                var t = f.FieldType;
                var value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (ElementType(t) != null || IsSerializableClass(t) && t.IsClass) value = Activator.CreateInstance(t, true);
                    else continue;
                    f.SetValue(target, value);
                }
                if (IsSerializableClass(t) && t.IsClass) FillNulls(value, depth + 1);
            }
        }

        internal static void Copy(object from, object to, Func<Object, Object> remap, int depth = 0)
        {
            foreach (var f in Fields(from.GetType(), true))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, remap, depth));
        }

        static object CopyValue(object value, Type type, Func<Object, Object> remap, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return remap(o);
            if (depth > MaxDepth || value is string || type.IsPrimitive || type.IsEnum) return value;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), a.GetType().GetElementType(), remap, depth + 1), i);
                return copy;
            }
            var e = ElementType(value.GetType());
            if (e != null)
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in (IList)value) list.Add(CopyValue(item, e, remap, depth + 1));
                return list;
            }
            if (IsSerializableClass(value.GetType()))
            {
                var copy = Activator.CreateInstance(value.GetType(), true);
                Copy(value, copy, remap, depth + 1);
                return copy;
            }
            return value;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? position = null, Quaternion? rotation = null)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneTree(go, null, position, rotation);
            if (original is Component c) return CloneTree(c.gameObject, c, position, rotation);
            var ctor = original.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { original.GetType() }, null);
            var clone = ctor != null ? (Object)ctor.Invoke(new object[] { original }) : (Object)MemberwiseCopy(original);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static object MemberwiseCopy(object o)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }

        static Object CloneTree(GameObject original, Component wanted, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            var order = new List<KeyValuePair<Component, Component>>();
            var root = CloneObject(original, null, map, order);
            root.name = original.name + "(Clone)";
            root.transform.position = position ?? original.transform.position;
            root.transform.rotation = rotation ?? original.transform.rotation;
            root.transform.localScale = original.transform.lossyScale;
            Func<Object, Object> remap = o => { Object m; return map.TryGetValue(o, out m) ? m : o; };
            foreach (var p in order) Serialization.Copy(p.Key, p.Value, remap);
            foreach (var p in order) if (p.Key is Behaviour b) ((Behaviour)p.Value).SetEnabledSilently(b.enabled);
            root.SetActive(original.activeSelf);
            return wanted == null ? root : map[wanted];
        }

        static GameObject CloneObject(GameObject original, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> order)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new RectTransform() : new Transform(), new Type[0]);
            copy.SetActiveSilently(parent != null && original.activeSelf);
            copy.layer = original.layer;
            copy.tag = original.tag;
            copy.hideFlags = original.hideFlags;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.CopyPoseFrom(original.transform);
            if (parent != null) copy.transform.AttachSilently(parent);
            if (copy.transform is RectTransform) order.Add(new KeyValuePair<Component, Component>(original.transform, copy.transform));
            foreach (var c in original.components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
                order.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (var child in original.transform.children.ToArray()) CloneObject(child.gameObject, copy.transform, map, order);
            return copy;
        }
    }
}
