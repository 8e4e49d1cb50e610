// Stand-in for the Unity engine: what its serializer does to fields (defaults at creation, copies for Instantiate, placeholders for builders). Renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Nesting stops after 7 levels here, while Unity's serializer stops at a depth limit of
        /// 10.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        private static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        /// <summary>The fields a copy carries: every field of the engine's own types, the serialized ones of the project's.</summary>
        private static FieldInfo[] Fields(Type type)
        {
            if (_fields.TryGetValue(type, out FieldInfo[] f))
                return f;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => IsEngine(t) || IsSerialized(x)));
            return _fields[type] = list.ToArray();
        }

        private static bool IsSerialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && IsSerializable(f.FieldType, true);

        private static bool IsSerializable(Type t, bool allowCollection)
        {
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1)
                return IsSerializable(t.GetElementType(), false);
            if (allowCollection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0], false);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && IsEngine(t))
                || (!t.IsAbstract && !t.IsInterface && !t.IsGenericTypeDefinition && (IsEngine(t) || t.IsDefined(typeof(SerializableAttribute), false)) && !typeof(Delegate).IsAssignableFrom(t));
        }

        private static bool IsPlainClass(Type t) => t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !IsList(t);
        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>Unity's defaults at creation: null strings become "", null arrays and lists empty, null serializable classes new.</summary>
        internal static void ApplyDefaults(object o, int depth)
        {
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (IsEngine(f.DeclaringType) || f.GetValue(o) != null)
                    continue;
                Type t = f.FieldType;
                if (t == typeof(string))
                    f.SetValue(o, "");
                else if (t.IsArray)
                    f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t))
                    f.SetValue(o, Activator.CreateInstance(t));
                else if (IsPlainClass(t) && depth < MaxDepth)
                {
                    object v = New(t);
                    ApplyDefaults(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        /// <summary>Copies src's fields into dst; references found in map (the cloned hierarchy) point to their clones.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }

        private static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null)
                return null;
            if (map != null && map.TryGetValue(v, out object mapped))
                return mapped;
            Type t = v.GetType();
            if (v is Object || v is string || t.IsValueType || depth > MaxDepth)
                return v;
            if (v is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(x => x.Target != null && map != null && map.TryGetValue(x.Target, out object target)
                    ? Delegate.CreateDelegate(t, target, x.Method) : x).ToArray());
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (v is IList list && t.IsGenericType)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object e in list)
                    r.Add(Copy(e, map, depth + 1));
                return r;
            }
            if (v is IDictionary dict)
            {
                var r = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict)
                    r[e.Key] = Copy(e.Value, map, depth + 1);
                return r;
            }
            if (!IsEngine(t) && !t.IsDefined(typeof(SerializableAttribute), false))
                return v;
            // New(t) uses the value's runtime type, so a derived instance keeps its type in the
            // copy. Unity's serializer, without SerializeReference, rebuilds a plain class as the
            // field's declared type.
            object copy = New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        /// <summary>A built scene or prefab has no empty engine-object references: a blank one named after the field fills each.</summary>
        internal static void FillPlaceholders(Component c)
        {
            if (IsEngine(c.GetType()))
                return;
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                Type t = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Object) || f.GetValue(c) as Object != null)
                    continue;
                Object value;
                if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                {
                    // Unity leaves an unassigned reference null (None in the Inspector). This stub
                    // instead fills it with a new child object named after the field, or with that
                    // child's component of the field's type.
                    var go = new GameObject(f.Name);
                    go.transform.SetParent(c.transform, false);
                    value = t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : (Object)go.AddComponent(t);
                }
                else
                {
                    value = (Object)New(t);
                    value.name = f.Name;
                }
                f.SetValue(c, value);
            }
        }
    }
}
