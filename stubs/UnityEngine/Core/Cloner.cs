// Stand-in for the Unity engine (UnityEngine): Instantiate's deep copy with reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags kFields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Transform TransformOf(Object o)
        {
            GameObject go = o as GameObject;
            if (go != null)
            {
                return go.m_transform;
            }
            Component c = o as Component;
            return c != null ? c.m_gameObject.m_transform : null;
        }

        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Transform source = TransformOf(original);
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                CopyFields(original, copy, map);
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            List<Component> pairs = new List<Component>();
            GameObject root;
            Engine.s_defer++;
            try
            {
                root = CopyTree(source.m_gameObject, null, map, pairs);
                root.m_name = source.m_gameObject.m_name + "(Clone)";
                if (place)
                {
                    root.m_transform.m_localPosition = position;
                    root.m_transform.m_localRotation = rotation;
                }
                foreach (Component c in pairs)
                {
                    CopyFields(c, map[c], map);
                }
            }
            finally
            {
                Engine.s_defer--;
            }
            Engine.WakeTree(root);
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject dst = new GameObject(src.m_name);
            Transform st = src.m_transform;
            Transform dt = dst.m_transform;
            if (st is RectTransform)
            {
                dt.ReplaceWith(new RectTransform());
                dt = dst.m_transform;
                pairs.Add(st);
            }
            dst.m_activeSelf = src.m_activeSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.isStatic = src.isStatic;
            dt.m_localPosition = st.m_localPosition;
            dt.m_localRotation = st.m_localRotation;
            dt.m_localScale = st.m_localScale;
            if (parent != null)
            {
                dt.m_parent = parent;
                parent.m_children.Add(dt);
            }
            map[src] = dst;
            map[st] = dt;
            foreach (Component c in src.m_components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(d);
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)d).m_enabled = b.m_enabled;
                }
                map[c] = d;
                pairs.Add(c);
            }
            foreach (Transform child in st.m_children)
            {
                CopyTree(child.m_gameObject, dt, map, pairs);
            }
            return dst;
        }

        #region Field copy
        private static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object);
        }

        internal static bool IsNonSerialized(FieldInfo f)
        {
#pragma warning disable SYSLIB0050
            return (f.Attributes & FieldAttributes.NotSerialized) != 0;
#pragma warning restore SYSLIB0050
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            return !IsNonSerialized(f) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        private static bool IsSerializableType(Type t)
        {
            // Any struct and any nested List or array counts as serializable here, while Unity
            // skips structs without [Serializable] and nested lists or jagged arrays.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
                && (IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false));
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); !IsEngineBase(t); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(kFields))
                {
                    if (IsNonSerialized(f) || (!engine && !(IsSerializedField(f) && IsSerializableType(f.FieldType))))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy here, while Unity's serializer gives a null
            // field of a [Serializable] class a new default instance.
            if (v == null)
            {
                return null;
            }
            object mapped;
            if (v is Object)
            {
                return map.TryGetValue(v, out mapped) ? mapped : v;
            }
            // The copy keeps the value's runtime type, so a derived object in a base-typed field
            // stays derived; Unity, without SerializeReference, copies it as the declared field
            // type.
            Type t = v.GetType();
            if (t.IsValueType || v is string)
            {
                return v;
            }
            Delegate d = v as Delegate;
            if (d != null)
            {
                Delegate result = null;
                foreach (Delegate part in d.GetInvocationList())
                {
                    Delegate next = part;
                    if (part.Target != null && map.TryGetValue(part.Target, out mapped))
                    {
                        next = Delegate.CreateDelegate(part.GetType(), mapped, part.Method);
                    }
                    result = Delegate.Combine(result, next);
                }
                return result;
            }
            if (depth > 10)
            {
                return v;
            }
            Array array = v as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            if (t.Assembly == typeof(object).Assembly || !(IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false)))
            {
                return v;
            }
            object clone = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            for (Type k = t; k != typeof(object); k = k.BaseType)
            {
                foreach (FieldInfo f in k.GetFields(kFields))
                {
                    // Every field of a nested [Serializable] object is copied here, private and
                    // readonly ones included, while Unity copies only its public or
                    // [SerializeField] fields that are not readonly.
                    if (!IsNonSerialized(f))
                    {
                        f.SetValue(clone, CopyValue(f.GetValue(v), map, depth + 1));
                    }
                }
            }
            return clone;
        }
        #endregion
    }
}
