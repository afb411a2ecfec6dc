// Stand-in for the Unity engine's GameObject (UnityEngine): named scene object holding components, with active
// state, layer, tag, component lookup (also in children/parents and by interface), SendMessage and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal readonly Transform mTransform;
        internal bool mActiveSelf = true;
        internal bool mPrefab;   // root of an object outside the scene (never awoken, updated or found)
        internal bool mKeep;     // DontDestroyOnLoad

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            mTransform = new Transform();
            Attach(mTransform);
            Engine.mObjects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is accepted here, unlike Unity, which requires a layer in the range 0 to 31 and
        /// reports an error for any other value.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any string is accepted here, and CompareTag just compares text, unlike Unity, where
        /// setting a tag that is not defined in the project throws and comparing against one
        /// reports an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = mTransform; t != null; t = t.mParent)
                    if (!t.mGameObject.mActiveSelf)
                        return false;
                return true;
            }
        }

        internal bool InScene { get { return !mTransform.root.mGameObject.mPrefab; } }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value || mDestroyed)
                return;
            mActiveSelf = value;
            Engine.Sync(this);
        }

        // --- components ---

        internal void Attach(Component c)
        {
            c.mGameObject = this;
            mComponents.Add(c);
            Engine.Register(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
                return mTransform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (Engine.mSuspend == 0 && InScene && activeInHierarchy)
                Engine.SyncObject(this);
            return c;
        }

        public Component GetComponent(Type type)
        {
            // A destroyed GameObject gives null here, unlike Unity, which throws a
            // MissingReferenceException when a destroyed object is used this way.
            if (!mDestroyed)
                foreach (Component c in mComponents)
                    if (type.IsInstanceOfType(c))
                        return c;
            return null;
        }

        public T GetComponent<T>()
        {
            if (!mDestroyed)
                foreach (Component c in mComponents)
                    if (c is T t)
                        return t;
            return default(T);
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            Collect(type, list, false, false);
            return list.ToArray();
        }

        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(type, list, true, includeInactive, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            Component c = GetComponentInChildren(typeof(T), includeInactive);
            return c != null ? (T)(object)c : default(T);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(type, list, true, includeInactive);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        /// <summary>
        /// Components on inactive parents are returned here, unlike Unity's GetComponentInParent
        /// without includeInactive, which skips inactive GameObjects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = mTransform; t != null; t = t.mParent)
            {
                Component c = t.mGameObject.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            Component c = GetComponentInParent(typeof(T));
            return c != null ? (T)(object)c : default(T);
        }

        // Depth first: this object's components, then each child's subtree.
        bool Collect(Type type, List<Component> into, bool children, bool includeInactive, bool firstOnly = false)
        {
            if (mDestroyed || (children && !includeInactive && !activeInHierarchy))
                return false;
            foreach (Component c in mComponents)
            {
                if (type.IsInstanceOfType(c))
                {
                    into.Add(c);
                    if (firstOnly)
                        return true;
                }
            }
            if (children)
                foreach (Transform child in mTransform.mChildren)
                    if (child.mGameObject.Collect(type, into, true, includeInactive, firstOnly) && firstOnly)
                        return true;
            return false;
        }

        static T[] Cast<T>(Component[] found)
        {
            var result = new T[found.Length];
            for (int i = 0; i < found.Length; i++)
                result[i] = (T)(object)found[i];
            return result;
        }

        // Calls the named method on every component that has it (any access), with the argument if it takes one.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in mComponents.ToArray())
                if (!c.mDestroyed)
                    Engine.Send(c, methodName, value);
        }

        // --- Find: an active scene object by name, or by slash path ("/Root/Child" must start at a root) ---

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            bool fromRoot = name[0] == '/';
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.mObjects)
            {
                if (go.mDestroyed || go.name != parts[parts.Length - 1] || !go.InScene || !go.activeInHierarchy)
                    continue;
                Transform t = go.mTransform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.mParent;
                    if (t == null || t.name != parts[i])
                        break;
                }
                if (i < 0 && (!fromRoot || t.mParent == null))
                    return go;
            }
            return null;
        }
    }
}
