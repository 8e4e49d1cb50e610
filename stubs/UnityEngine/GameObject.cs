// Stand-in for the Unity engine: GameObject (components, activation, search, messages). Renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _dontDestroy;

        /// <summary>
        /// Any string is kept as the tag, unlike Unity, which throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept as the layer, where Unity refuses a layer outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _isAsset = EngineLoop.BuildingAsset;
            _components.Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            _components[0]._gameObject = this;
            if (!_isAsset)
                EngineLoop.Objects.Add(this);
            foreach (Type t in components)
                AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)_components[0];
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            EngineLoop.ActiveChanged(this, was);
        }

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform))
                {
                    var rt = new RectTransform();
                    rt.ReplaceTransform(transform);
                    _components[0] = rt;
                }
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && GetComponent(req) == null)
                        AddComponent(req);
            // No duplicate check is made in this stub, so a second Transform or a second copy of a
            // type marked DisallowMultipleComponent is attached again; Unity logs an error and
            // returns null instead.
            return Attach(type, true);
        }

        internal Component Attach(Type type, bool defaults)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            if (defaults)
                Serialization.ApplyDefaults(c, 0);
            EngineLoop.Added(c);
            return c;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g._components.OfType<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (T c in t.gameObject._components.OfType<T>())
                        return c;
            return default(T);
        }

        /// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            yield return this;
            foreach (Transform child in transform._children.ToList())
                foreach (GameObject g in child.gameObject.Tree(includeInactive))
                    yield return g;
        }

        #endregion

        #region Messages

        /// <summary>Calls the named method on every MonoBehaviour of the object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour b in _components.OfType<MonoBehaviour>().ToList())
                received |= EngineLoop.Call(b, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        #endregion

        #region Find

        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineLoop.Objects.ToList())
            {
                if (go._destroyed || !go.activeInHierarchy)
                    continue;
                Transform t = go.transform;
                int i = path.Length - 1;
                for (; i >= 0 && t != null && path[i] == t.name; i--)
                    t = t.parent;
                if (i < 0 && (!fromRoot || t == null))
                    return go;
            }
            return null;
        }

        #endregion
    }
}
