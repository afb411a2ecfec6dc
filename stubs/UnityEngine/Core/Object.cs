// Stand-in for the Unity engine's Object (UnityEngine): base of every engine object, with Unity's "fake null"
// (destroyed objects compare equal to null), Instantiate, Destroy and the object finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int mNextId;

        internal int mId = ++mNextId;
        internal bool mDestroyed;   // gone: compares equal to null
        internal bool mDestroying;  // OnDisable / OnDestroy are running
        string mName = "";

        public virtual string name { get { return mName; } set { mName = value; } }

        public int GetInstanceID() { return mId; }

        internal void NewIdentity() { mId = ++mNextId; mDestroyed = false; mDestroying = false; }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.mDestroyed; }

        public static implicit operator bool(Object o) { return Alive(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = Alive(a), aliveB = Alive(b);
            if (!aliveA || !aliveB)
                return aliveA == aliveB;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other is Object o)
                return this == o;
            return other == null && !Alive(this);
        }

        public override int GetHashCode() { return mId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // --- Instantiate: copies a GameObject hierarchy (or an asset) ---

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, false, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Clone(original, parent, true, position, rotation);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            return Cloner.Clone(original, parent, worldPositionStays, null, null);
        }

        // --- Destroy: takes effect at the end of the frame (or after t seconds of scaled time) ---

        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj))
                Engine.mPendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

        /// <summary>
        /// allowDestroyingAssets is ignored here, unlike Unity, which refuses to destroy an asset
        /// unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (Alive(obj))
                Engine.DestroyNow(obj);
        }

        /// <summary>
        /// A child object's root is kept here, unlike Unity, which only warns and does nothing when
        /// the object is not a root GameObject or a component on one.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (Alive(go))
                go.transform.root.gameObject.mKeep = true;
        }

        // --- Finders: components (or GameObjects) on active objects of the scene ---

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.mObjects)
            {
                if (go.mDestroyed || !go.InScene || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.mComponents)
                    if (!c.mDestroyed && type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
    }
}
