// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine): the parts attached to a
// GameObject, enabled state, and the script base with coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;
        internal bool mAwoken;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject?.mTransform; } }

        public override string name
        {
            get { return mGameObject != null ? mGameObject.name : base.name; }
            set { if (mGameObject != null) mGameObject.name = value; else base.name = value; }
        }

        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
        /// <summary>
        /// Any string is simply compared here; Unity reports an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return mGameObject.tag == tag; }

        public Component GetComponent(Type type) { return mGameObject?.GetComponent(type); }
        public T GetComponent<T>() { return mGameObject != null ? mGameObject.GetComponent<T>() : default(T); }
        public Component[] GetComponents(Type type) { return mGameObject.GetComponents(type); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return mGameObject.GetComponentInChildren(type, includeInactive); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return mGameObject.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component GetComponentInParent(Type type) { return mGameObject.GetComponentInParent(type); }
        public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { mGameObject.SendMessage(methodName, value); }

        // Hook for stand-ins: called on the copy made by Instantiate after its fields were copied from source;
        // remap turns a reference into the copied hierarchy's counterpart (others come back unchanged).
        protected internal virtual void OnCopiedFrom(Component source, Func<Object, Object> remap) { }

        // Hook for stand-ins: per-frame engine work (after coroutines, before LateUpdate) on active scene objects
        // while enabled (for Behaviours).
        internal virtual void EngineUpdate() { }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        internal bool mRunning;   // OnEnable was sent and OnDisable not yet

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                    return;
                mEnabled = value;
                if (mGameObject != null)
                    Engine.Refresh(this, mGameObject.InScene && mGameObject.activeInHierarchy);
            }
        }

        public bool isActiveAndEnabled { get { return mEnabled && mGameObject != null && mGameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mStarted;
        internal int mAwakeOrder;       // when its Awake returned: Start runs in that order
        internal bool mHasCoroutines;

        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                PlayerRuntime.Print("Error: Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Begin((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
        }

        Coroutine Begin(IEnumerator routine, string name)
        {
            if (routine == null)
                return null;
            if (mGameObject == null || !mGameObject.activeInHierarchy || mDestroyed)
            {
                PlayerRuntime.Print("Error: Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, name);
            mHasCoroutines = true;
            Engine.mCoroutines.Add(co);
            co.Resume();
            return co;
        }

        public void StopCoroutine(string methodName) { Stop(co => co.mName == methodName); }
        public void StopCoroutine(IEnumerator routine) { Stop(co => co.mRoutine == routine); }
        public void StopCoroutine(Coroutine routine) { Stop(co => co == routine); }
        public void StopAllCoroutines() { Stop(co => true); }

        internal void Stop(Predicate<Coroutine> which)
        {
            if (!mHasCoroutines)
                return;
            foreach (Coroutine co in Engine.mCoroutines)
                if (ReferenceEquals(co.mOwner, this) && !co.mDone && which(co))
                    co.mDone = true;
        }

        /// <summary>
        /// Invoke runs as a coroutine named "Invoke:" plus the method name, so StopAllCoroutines
        /// cancels it here too, which it does not do in Unity.
        /// </summary>
        public void Invoke(string methodName, float time) { Begin(DelayedCall(methodName, time), "Invoke:" + methodName); }
        public void CancelInvoke(string methodName) { StopCoroutine("Invoke:" + methodName); }
        public void CancelInvoke() { Stop(co => co.mName != null && co.mName.StartsWith("Invoke:")); }

        IEnumerator DelayedCall(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            // Send falls back to a one-parameter method and passes it a default argument; Unity's
            // Invoke does not call a method that takes parameters.
            Engine.Send(this, methodName, null);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // A running coroutine: resumed by the frame loop when what it last yielded is over.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        internal readonly string mName;
        internal bool mDone;
        object mWait;
        int mFrame;
        float mUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            mOwner = owner;
            mRoutine = routine;
            mName = name;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (mWait is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            if (mWait is WaitForSeconds)
                return Time.time >= mUntil;
            if (mWait is Coroutine inner)
                return inner.mDone;
            return Time.frameCount > mFrame;
        }

        internal void Resume()
        {
            try
            {
                if (!mRoutine.MoveNext())
                {
                    mDone = true;
                    return;
                }
            }
            catch (Exception e)
            {
                mDone = true;
                PlayerRuntime.LogException(e);
                return;
            }
            mWait = mRoutine.Current;
            mFrame = Time.frameCount;
            if (mWait is WaitForSeconds w)
                mUntil = Time.time + w.mSeconds;
            else if (mWait is IEnumerator nested)
                mWait = mOwner.StartCoroutine(nested);
        }
    }
}
