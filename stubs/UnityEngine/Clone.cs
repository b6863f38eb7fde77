// Stand-in for Unity's Object.Instantiate: clones a hierarchy the way Unity does. New component instances
// (field initialisers run), serialized fields copied (public or [SerializeField], not delegates or dictionaries),
// references to objects inside the clone pointed at their copies, [Serializable] classes and lists copied,
// persistent UnityEvent listeners pointed at the copies; then Awake/OnEnable for the new active objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        public static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c.GetType(), c, pair.Value, map, typeof(Component));
            clone.name = src.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            var before = EngineHost.Snapshot(clone);
            clone.isAsset = false;
            EngineHost.Propagate(before);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            g.isAsset = true;
            g.active = src.active;
            g.layer = src.layer;
            g.tag = src.tag;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = g;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(g.transform, false);
                cc.isAsset = false;
            }
            var t = g.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            return g;
        }

        // Unity's serializer never leaves a serialized string, list, array or [Serializable] object null
        internal static void FillDefaults(object o)
        {
            for (var t = o.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || !Serializable(f.FieldType) || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    var v = f.GetValue(o);
                    if (v == null)
                    {
                        v = f.FieldType == typeof(string) ? "" : f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0)
                            : Activator.CreateInstance(f.FieldType, true);
                        f.SetValue(o, v);
                    }
                    if (!(v is string) && !(v is IList) && !(v is UnityEventBase)) FillDefaults(v);
                }
        }

        internal static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static void CopyFields(Type type, object src, object dst, Dictionary<Object, Object> map, Type stop)
        {
            for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && Serializable(f.FieldType))
                        f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        static bool Serializable(Type t)
        {
            // Every value type counts as serialized here, so a custom struct without
            // [Serializable] is copied into the clone, unlike Unity, which skips such a field and
            // leaves the clone's copy at its default.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool Element(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(t);

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case UnityEventBase e: return e.CloneFor(map);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList list:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) nl.Add(Copy(item, map));
                    return nl;
            }
            var type = v.GetType();
            if (type.IsValueType) return v;
            // The copy keeps the value's runtime type, unlike Unity, which serializes a plain
            // [Serializable] field by its declared type and so drops a subclass's extra fields.
            var copy = Activator.CreateInstance(type, true);
            CopyFields(type, v, copy, map, typeof(object));
            return copy;
        }
    }
}
