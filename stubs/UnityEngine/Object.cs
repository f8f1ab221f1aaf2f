// Plain stand-in for the Unity engine (UnityEngine): Object, the base of engine objects (null semantics, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;

        [NonSerialized] internal int m_InstanceID;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name = string.Empty;

        public Object()
        {
            m_InstanceID = ++s_NextId;
        }

        public virtual string name
        {
            // Reading or setting the name of a destroyed Object still works in this stub, whereas
            // Unity throws a MissingReferenceException.
            get { return m_Name; }
            set { m_Name = value; }
        }

        // a destroyed Object compares equal to null, as in Unity
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !Engine.Alive(a);
            bool bNull = !Engine.Alive(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(other, null))
            {
                return !Engine.Alive(this);
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (Engine.Alive(obj))
            {
                Engine.DestroyLater(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                Transform root = go.transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
                root.gameObject.m_KeepOnLoad = true;
            }
        }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and Components can be cloned here; Unity's Instantiate also copies
            // other Objects such as ScriptableObjects.
            if (source == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or Component.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> from = new List<Component>();
            List<Component> to = new List<Component>();
            GameObject root = CloneTree(source, null, map, from, to);
            root.name = source.name + "(Clone)";
            for (int i = 0; i < from.Count; i++)
            {
                CopyFields(from[i], to[i], map);
            }
            foreach (Component c in to)
            {
                c.AfterClone();
            }
            root.transform.localPosition = position ?? source.transform.position;
            root.transform.localRotation = rotation ?? source.transform.rotation;
            Engine.AwakenNew(to);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> from, List<Component> to)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            if (parent != null)
            {
                copy.transform.SetParentRaw(parent);
            }
            map[source] = copy;
            foreach (Component c in source.m_Components)
            {
                if (c.m_Destroyed)
                {
                    continue;
                }
                Component twin = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform))
                {
                    copy.Attach(twin);
                }
                map[c] = twin;
                from.Add(c);
                to.Add(twin);
            }
            foreach (Transform child in source.transform.m_Children.ToArray())
            {
                if (!child.m_Destroyed)
                {
                    CloneTree(child.gameObject, copy.transform, map, from, to);
                }
            }
            return copy;
        }

        // engine types copy every field; script types their public ones; [NonSerialized] never
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    // Private script fields marked [SerializeField] are skipped here, although
                    // Unity copies them into the clone.
                    if (!engine && (f.IsInitOnly || !f.IsPublic))
                    {
                        continue;
                    }
                    object value = f.GetValue(source);
                    if (TryCopyValue(value, map, engine, out object copy))
                    {
                        f.SetValue(target, copy);
                    }
                }
            }
        }

        // references into the copied tree point at the copies; arrays and lists are copied;
        // scripts keep their own fresh dictionaries and other collections, as Unity does not serialize them
        static bool TryCopyValue(object value, Dictionary<Object, Object> map, bool engine, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                copy = map.TryGetValue(o, out Object mapped) ? mapped : o;
                return true;
            }
            if (value is Array array)
            {
                Array clone = (Array)array.Clone();
                for (int i = 0; i < clone.Length; i++)
                {
                    if (clone.GetValue(i) is Object item && map.TryGetValue(item, out Object mapped))
                    {
                        clone.SetValue(mapped, i);
                    }
                }
                copy = clone;
                return true;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(item is Object io && map.TryGetValue(io, out Object mapped) ? mapped : item);
                }
                copy = list;
                return true;
            }
            if (value is IEnumerable)
            {
                if (!engine)
                {
                    return false;
                }
                foreach (ConstructorInfo ctor in type.GetConstructors())
                {
                    ParameterInfo[] ps = ctor.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType != typeof(object) && ps[0].ParameterType.IsAssignableFrom(type))
                    {
                        copy = ctor.Invoke(new object[] { value });
                        return true;
                    }
                }
            }
            // Any other object reaches this point and is shared by reference between original and
            // clone, while Unity gives the clone its own copy of a [Serializable] class.
            return true;
        }
    }
}
