// Stand-in for the Unity engine (UnityEngine): what a saved scene holds for the scripts' inspector
// fields. Fields that the host's scene table leaves unset get a blank object of their type, as a
// scene would have them; Instantiate copies the serialized fields as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Blank
    {
        const int MaxDepth = 6;
        static readonly Dictionary<Component, int> depth = new Dictionary<Component, int>();

        /// <summary>Public fields and [SerializeField] ones, as the inspector shows them.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static bool IsPlain(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static void Fill(Component c)
        {
            int d = depth.TryGetValue(c, out int known) ? known : 0;
            depth.Remove(c);
            if (d < MaxDepth) FillObject(c, c.gameObject, string.Empty, d);
        }

        static void FillObject(object target, GameObject owner, string prefix, int d)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.IsDefined(typeof(HideInInspector), true)) continue;
                object value = f.GetValue(target);
                if (value == null || (value is Object o && !o))
                    f.SetValue(target, value = Create(f.FieldType, prefix + f.Name, owner, d));
                if (value != null && IsPlain(value.GetType())) FillObject(value, owner, prefix + f.Name + ".", d);
                else if (value is IList list && !(value is Array))
                    for (int i = 0; i < list.Count; i++)
                        if (list[i] != null && IsPlain(list[i].GetType())) FillObject(list[i], owner, prefix + f.Name + "[" + i + "].", d);
            }
        }

        /// <summary>A blank object of the field's type, on a child object named after the field. Art
        /// (sprites, textures, audio clips) is left empty: the scripts get no art from the scene.</summary>
        static object Create(Type t, string name, GameObject owner, int d)
        {
            if (t == typeof(string)) return string.Empty;
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t == typeof(GameObject)) return Child(name, owner, false);
            if (typeof(Transform).IsAssignableFrom(t)) return Child(name, owner, t == typeof(RectTransform)).transform;
            if (typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = Child(name, owner, true);
                Component c = go.AddComponent(t.IsAbstract ? typeof(Text) : t);
                if (c is Selectable) go.AddComponent<Image>();
                depth[c] = d + 1;
                return c;
            }
            if (t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && (IsPlain(t) || typeof(IList).IsAssignableFrom(t)))
                return Activator.CreateInstance(t);
            return null;
        }

        static GameObject Child(string name, GameObject owner, bool rect)
        {
            GameObject go = new GameObject(name, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.isAsset = owner.isAsset;
            Engine.RemoveRoot(go);
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        /// <summary>Copies what Unity serializes from one component to its clone; references inside
        /// the copied tree point at the copies.</summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            foreach (FieldInfo f in AllFields(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine"))
            {
                for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
            }
            else foreach (FieldInfo f in SerializedFields(type)) yield return f;
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case string _: return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CloneValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CloneValue(item, map));
                    return newList;
            }
            if (!IsPlain(value.GetType())) return value;
            object plain = Activator.CreateInstance(value.GetType());
            foreach (FieldInfo f in SerializedFields(value.GetType())) f.SetValue(plain, CloneValue(f.GetValue(value), map));
            return plain;
        }
    }
}
