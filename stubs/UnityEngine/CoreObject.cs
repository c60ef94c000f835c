// Stand-in for UnityEngine (Unity 4.6 engine API): Object identity, destroyed-equals-null, Instantiate, Destroy, finds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public enum Space { World = 0, Self = 1 }

    public class Object
    {
        static int s_nextId;
        int m_id = ++s_nextId;
        string m_name = "";
        internal bool m_destroyed;

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value; }

        public int GetInstanceID() { return m_id; }
        public override int GetHashCode() { return m_id; }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && o is null) return false;
            return this == o;
        }

        public override string ToString()
        {
            return m_destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        static bool IsNull(Object o) { return o is null || o.m_destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        // ---- creation and destruction ----

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object copy = (Object)CoreClone.Memberwise(original);
                copy.m_id = ++s_nextId;
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CoreClone.CloneGameObject(go ?? comp.gameObject, map);
            return go != null ? clone : map[comp];
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null) return Instantiate(original);
            var map = new Dictionary<Object, Object>();
            GameObject clone = CoreClone.CloneGameObject(go ?? comp.gameObject, map, true, position, rotation);
            return go != null ? clone : map[comp];
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored, and any live object is destroyed at once; Unity
        /// refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            EngineHost.DestroyNow(obj);
        }

        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            Type element = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
            Array result = Array.CreateInstance(element, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }

    // Unity's serializer in miniature: default values for serialized fields, and the field copy done by Instantiate.
    internal static class CoreClone
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 7;
        static readonly MethodInfo s_memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, FieldInfo[]> s_serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_copied = new Dictionary<Type, FieldInfo[]>();

        internal static object Memberwise(object o) { return s_memberwise.Invoke(o, null); }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (s_serialized.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        list.Add(f);
            return s_serialized[type] = list.ToArray();
        }

        /// <summary>
        /// Unity's Instantiate copies only serialized fields, but this list also takes private
        /// fields without SerializeField and fields of types Unity does not serialize, such as
        /// dictionaries. Their values therefore carry over to the clone, and CopyValue shares the
        /// same reference where it cannot copy one.
        /// </summary>
        static FieldInfo[] CopiedFields(Type type)
        {
            FieldInfo[] result;
            if (s_copied.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        list.Add(f);
            return s_copied[type] = list.ToArray();
        }

        // Fills null serialized fields as Unity's serializer would: "" , empty arrays and lists, new [Serializable] instances.
        internal static void ApplyDefaults(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (v == null)
                {
                    try
                    {
                        if (ft == typeof(string)) v = "";
                        else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (IsList(ft)) v = Activator.CreateInstance(ft);
                        else if (depth < MaxDepth && IsSerializableClass(ft)) v = Activator.CreateInstance(ft, true);
                        else continue;
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    f.SetValue(target, v);
                }
                if (depth < MaxDepth && IsSerializableClass(v.GetType())) ApplyDefaults(v, depth + 1);
            }
        }

        internal static GameObject CloneGameObject(GameObject src, Dictionary<Object, Object> map)
        {
            return CloneGameObject(src, map, false, Vector3.zero, Quaternion.identity);
        }

        internal static GameObject CloneGameObject(GameObject src, Dictionary<Object, Object> map, bool place, Vector3 position, Quaternion rotation)
        {
            EngineHost.BeginDefer();
            GameObject root;
            try
            {
                Vector3 pos = place ? position : src.transform.position;
                Quaternion rot = place ? rotation : src.transform.rotation;
                root = CreateCopies(src, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    Component from = pair.Key as Component;
                    if (from == null || from is Transform) continue;
                    Component to = (Component)pair.Value;
                    foreach (FieldInfo f in CopiedFields(from.GetType()))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                    if (from is Behaviour) ((Behaviour)to).m_enabled = ((Behaviour)from).m_enabled;
                }
                root.name = src.name + "(Clone)";
                if (src.m_isPrefab) root.m_activeSelf = true;
                root.transform.localPosition = pos;
                root.transform.localRotation = rot;
            }
            finally
            {
                EngineHost.EndDefer();
            }
            return root;
        }

        static GameObject CreateCopies(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            Transform st = src.transform, dt = go.transform;
            map[st] = dt;
            if (parent != null) dt.SetParent(parent, false);
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            foreach (Component c in src.m_components)
                if (!(c is Transform) && !c.m_destroyed)
                    map[c] = go.AttachComponent(c.GetType(), false);
            for (int i = 0; i < st.childCount; i++)
            {
                GameObject child = st.GetChild(i).gameObject;
                if (!child.m_destroyed) CreateCopies(child, dt, map);
            }
            return go;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (!(o is null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Array src = (Array)v;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
                return dst;
            }
            if (IsList(t))
            {
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) dst.Add(CopyValue(item, map, depth + 1));
                return dst;
            }
            if (depth < MaxDepth && IsSerializableClass(t))
            {
                object copy = Memberwise(v);
                foreach (FieldInfo f in CopiedFields(t))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }
    }
}
