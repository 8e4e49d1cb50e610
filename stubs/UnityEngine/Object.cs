// Stand-in for the Unity engine: Object (names, fake null for destroyed objects, Instantiate, Destroy, Find). Renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool _destroyed;

        public virtual string name { get => _name; set => _name = value; }

        #region Fake null

        private static bool IsNull(Object o) => (object)o == null || o._destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o == null ? _destroyed : ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        #endregion

        #region Instantiate

        public static Object Instantiate(Object original) => Clone(original, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        /// <summary>Clones the whole hierarchy of a GameObject or Component; references inside it point to the clones. The clone wakes when complete.</summary>
        private static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject or a Component can be cloned in this stub: any other Object fails
            // this cast with an InvalidCastException, while Unity clones any Object, such as a
            // ScriptableObject.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            EngineLoop.BeginDefer();
            try
            {
                GameObject root = CloneTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform))
                        Serialization.CopyFields(c, pair.Value, map);
                root.name = source.name + "(Clone)";
                root.transform.SetParent(parent, false);
                if (parent == null)
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
            }
            finally
            {
                EngineLoop.EndDefer();
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go._activeSelf = src._activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            Transform s = src.transform;
            if (s is RectTransform)
                go.AddComponent<RectTransform>();
            Transform t = go.transform;
            t.CopyFrom(s);
            map[s] = t;
            foreach (Component c in src._components)
            {
                if (c is Transform)
                    continue;
                Component n = go.Attach(c.GetType(), false);
                if (c is Behaviour b)
                    ((Behaviour)n)._enabled = b._enabled;
                map[c] = n;
            }
            foreach (Transform child in s._children)
                CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        #endregion

        #region Destroy

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject._dontDestroy = true;
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Live(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Live(typeof(T)).Cast<T>().ToArray();

        private static IEnumerable<Object> Live(Type type)
        {
            foreach (GameObject go in EngineLoop.Objects.ToList())
            {
                if (go._destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go._components)
                    if (type.IsInstanceOfType(c))
                        yield return c;
            }
        }

        #endregion
    }
}
