// Stand-in for Unity's Object.Instantiate: clones a GameObject with its children and components, copying the
// serialized fields as Unity does (public or [SerializeField], not [NonSerialized]; the stand-in components keep all
// their state) and pointing every reference inside the clone at the clone's own objects, as with prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal const BindingFlags Campos = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly stubs = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            if (original is not GameObject && original is not Component)
            {
                var copia = (Object)New(original.GetType());
                CopyFields(original, copia, map, 0);
                copia.name = original.name + "(Clone)";
                return copia;
            }
            var go = original as GameObject ?? ((Component)original).gameObject;
            var clone = CloneTree(go, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && c is not Transform) CopyFields(c, pair.Value, map, 0);
            clone.name = go.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            EngineLoop.Sync(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.activeSelfField = src.activeSelfField;
            map[src] = dst;
            var st = src.transform; var dt = dst.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.rotation = st.rotation; dt.localScale = st.localScale; dt.localEulerAngles = st.localEulerAngles;
            // Only sizeDelta is carried over for a RectTransform in this stub, so a clone's
            // anchorMin and anchorMax fall back to their field defaults, unlike Unity, which
            // copies every RectTransform setting to the clone.
            if (st is RectTransform sr) ((RectTransform)dt).sizeDelta = sr.sizeDelta;
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var nc = dst.AddComponentInternal(c.GetType(), false);
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                map[c] = nc;
            }
            foreach (var child in st.children.Where(c => !c.destroyed))
                CloneTree(child.gameObject, map).transform.AttachRaw(dt);
            return dst;
        }

        internal static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(object);

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Campos))
                    if (Serialized(f)) f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == stubs) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && SerializableType(f.FieldType);
        }

        internal static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsValueType || (t.IsSerializable && !t.IsAbstract);
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                    return arr;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)New(t);
                foreach (var e in (IList)v) list.Add(CloneValue(e, map, depth));
                return list;
            }
            if (depth >= 10 || (!t.IsValueType && t.Assembly != stubs && !SerializableType(t))) return t.IsValueType ? v : null;
            var copy = t.IsValueType ? v : New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
