// Stand-in for the Unity engine: what Unity's serializer does to objects (defaults for serialized fields, copies for Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Data in nested [Serializable] classes is defaulted and copied only this many levels
        /// deep, short of the 10 levels Unity's serializer allows.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Dictionary<Type, List<FieldInfo>> _fields = new Dictionary<Type, List<FieldInfo>>();

        private static bool IsEngine(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        // A non-Object class Unity serializes inline: [Serializable], not abstract, not a framework (System) type.
        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && (t.Namespace == null || !t.Namespace.StartsWith("System"))
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays and lists of arrays or lists pass here, though Unity's serializer does not
            // serialize such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (IsList(t)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsValueType) return IsEngine(t) || t.IsDefined(typeof(SerializableAttribute), false);
            return IsSerializableClass(t);
        }

        // Fields an Instantiate copies, from the most derived type up to (not including) Object/Component/Behaviour/MonoBehaviour
        // bookkeeping: for game types the serialized ones (public or [SerializeField], not [NonSerialized]/readonly/static),
        // for engine types every instance field not marked [NonSerialized].
        internal static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> list;
            if (_fields.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (IsEngine(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType)))
                    {
                        list.Add(f);
                    }
                }
            }
            _fields[type] = list;
            return list;
        }

        // As Unity's serializer leaves them: no serialized string, list, array or [Serializable] class field of game code is null.
        internal static void ApplyDefaults(object target, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (IsEngine(f.DeclaringType)) continue;
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (ft == typeof(string))
                {
                    if (v == null) f.SetValue(target, "");
                }
                else if (ft.IsArray)
                {
                    if (v == null) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (IsList(ft))
                {
                    if (v == null) f.SetValue(target, Activator.CreateInstance(ft));
                }
                else if (IsSerializableClass(ft))
                {
                    if (v == null)
                    {
                        v = Activator.CreateInstance(ft, true);
                        f.SetValue(target, v);
                    }
                    ApplyDefaults(v, depth + 1);
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        // Deep copy of serialized data; Objects inside the clone are remapped to their clones, outside ones kept.
        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if ((object)o != null)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || t == typeof(string)) return v;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Array src = (Array)v;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map, depth), i);
                return dst;
            }
            if (IsList(t))
            {
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) dst.Add(CopyValue(item, map, depth));
                return dst;
            }
            if (IsSerializableClass(t) && depth < MaxDepth)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }
    }
}
