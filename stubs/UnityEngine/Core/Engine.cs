// Stand-in for the Unity engine's native scene runtime (UnityEngine): the registry of live objects, lifecycle
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) and the frame loop behind PlayerRuntime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> mObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> mBehaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> mTicked = new List<Component>();
        internal static readonly List<Coroutine> mCoroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> mPendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static int mSuspend;          // > 0 while a scene is built or a copy is made: no Awake
        internal static string mPendingScene;  // requested by Application.LoadLevel, loaded after the frame
        static bool mQuitSent;
        static int mAwakeCount;
        static readonly Dictionary<(Type, string, int), MethodInfo> mMethods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, bool> mTickTypes = new Dictionary<Type, bool>();

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
                mBehaviours.Add(mb);
            Type t = c.GetType();
            if (!mTickTypes.TryGetValue(t, out bool ticked))
            {
                MethodInfo m = t.GetMethod("EngineUpdate", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                mTickTypes[t] = ticked = m != null && m.DeclaringType != typeof(Component);
            }
            if (ticked)
                mTicked.Add(c);
        }

        // --- messages by reflection ---

        // A method with the name and argument count, any access, declared on the type or a base below Object.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (mMethods.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
            return mMethods[key] = found;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { PlayerRuntime.LogException(e.InnerException ?? e); }
            catch (Exception e) { PlayerRuntime.LogException(e); }
            return null;
        }

        // A lifecycle message: calls the method if the script has it; an IEnumerator result runs as a coroutine.
        internal static void Message(MonoBehaviour target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m != null && Call(target, m, null) is IEnumerator routine)
                target.StartCoroutine(routine);
        }

        // SendMessage: the method taking the value, or one taking nothing.
        internal static void Send(Component target, string name, object value)
        {
            MethodInfo m = value != null ? FindMethod(target.GetType(), name, 1) : null;
            if (m != null)
                Call(target, m, new[] { value });
            else if ((m = FindMethod(target.GetType(), name, 0)) != null)
                Call(target, m, null);
            else if (value == null && (m = FindMethod(target.GetType(), name, 1)) != null)
                Call(target, m, new object[] { m.GetParameters()[0].ParameterType.IsValueType ? Activator.CreateInstance(m.GetParameters()[0].ParameterType) : null });
        }

        // --- activation ---

        // Sends OnEnable / OnDisable when the behaviour's running state (awoken, enabled, active in the scene) changes.
        internal static void Refresh(Behaviour b, bool live)
        {
            bool want = live && b.mAwoken && b.mEnabled && !b.mDestroying && !b.mDestroyed;
            if (want == b.mRunning)
                return;
            b.mRunning = want;
            if (b is MonoBehaviour mb)
            {
                Message(mb, want ? "OnEnable" : "OnDisable");
                if (!want && !mb.mGameObject.activeInHierarchy)
                    mb.StopAllCoroutines();
            }
        }

        // Brings one object's components in line with its state: Awake (then OnEnable) once it is active in the scene.
        internal static void SyncObject(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                if (c.mDestroyed)
                    continue;
                bool live = !go.mDestroying && go.InScene && go.activeInHierarchy;
                if (live && !c.mAwoken && mSuspend == 0)
                {
                    c.mAwoken = true;
                    if (c is MonoBehaviour mb)
                    {
                        Message(mb, "Awake");
                        mb.mAwakeOrder = ++mAwakeCount;
                    }
                    live = !go.mDestroying && go.activeInHierarchy;
                }
                if (c is Behaviour b)
                    Refresh(b, live);
            }
        }

        // The same for an object and everything under it (after SetActive, reparenting or Instantiate).
        internal static void Sync(GameObject go)
        {
            if (go.mDestroyed)
                return;
            SyncObject(go);
            foreach (Transform child in go.mTransform.mChildren.ToArray())
                Sync(child.mGameObject);
        }

        // --- destruction ---

        internal static void DestroyNow(Object obj)
        {
            if (obj.mDestroyed || obj.mDestroying)
                return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Gather(go, all);
                foreach (GameObject g in all)
                {
                    g.mDestroying = true;
                    foreach (Component c in g.mComponents)
                        c.mDestroying = true;
                }
                foreach (GameObject g in all)
                    foreach (Component c in g.mComponents.ToArray())
                        if (c is Behaviour b)
                            Refresh(b, false);
                foreach (GameObject g in all)
                    foreach (Component c in g.mComponents.ToArray())
                        Finish(c);
                foreach (GameObject g in all)
                    g.mDestroyed = true;
                go.mTransform.mParent?.mChildren.Remove(go.mTransform);
            }
            else if (obj is Transform)
                PlayerRuntime.Print("Error: Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                comp.mDestroying = true;
                if (comp is Behaviour b)
                    Refresh(b, false);
                Finish(comp);
                comp.mGameObject?.mComponents.Remove(comp);
            }
            else
                obj.mDestroyed = true;
        }

        static void Gather(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.mTransform.mChildren)
                Gather(child.mGameObject, into);
        }

        static void Finish(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.mAwoken)
                    Message(mb, "OnDestroy");
            }
            c.mDestroyed = true;
        }

        static void FlushDestroys()
        {
            for (int round = 0; round < 100 && mPendingDestroy.Count > 0; round++)
            {
                var due = mPendingDestroy.FindAll(p => p.Value <= Time.time);
                if (due.Count == 0)
                    break;
                mPendingDestroy.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in due)
                    DestroyNow(p.Key);
            }
            mObjects.RemoveAll(g => g.mDestroyed);
            mBehaviours.RemoveAll(b => b.mDestroyed);
            mTicked.RemoveAll(c => c.mDestroyed);
            mCoroutines.RemoveAll(co => co.mDone);
        }

        // --- scenes ---

        internal static void LoadScene(string name)
        {
            foreach (GameObject go in mObjects.ToArray())
                if (!go.mDestroyed && go.mTransform.mParent == null && !go.mPrefab && !go.mKeep)
                    DestroyNow(go);
            mPendingDestroy.RemoveAll(p => p.Key.mDestroyed);
            FlushDestroys();
            PlayerRuntime.CurrentScene = name;
            PlayerRuntime.Print("Scene: " + name);
            mSuspend++;
            try { PlayerRuntime.SceneBuilder?.Invoke(name); }
            catch (Exception e) { PlayerRuntime.LogException(e); }
            finally { mSuspend--; }
            foreach (GameObject go in mObjects.ToArray())
                if (!go.mDestroyed && go.InScene && go.activeInHierarchy)
                    SyncObject(go);
        }

        // --- the frame ---

        internal static void Step(float dt)
        {
            Time.Advance(dt);
            // Starts go in the order the Awakes returned, so a hero made in another script's Awake
            // starts before that script; behaviours made by a Start start in the same pass.
            List<MonoBehaviour> starting;
            while ((starting = mBehaviours.FindAll(b => b.mRunning && !b.mStarted)).Count > 0)
            {
                starting.Sort((x, y) => x.mAwakeOrder.CompareTo(y.mAwakeOrder));
                foreach (MonoBehaviour b in starting)
                {
                    if (b.mRunning && !b.mStarted)
                    {
                        b.mStarted = true;
                        Message(b, "Start");
                    }
                }
            }
            // This stub never sends FixedUpdate, whereas Unity calls it before Update on each
            // physics step.
            RunPhase("Update");
            ResumeCoroutines(false);
            int count = mTicked.Count;
            for (int i = 0; i < count; i++)
            {
                Component c = mTicked[i];
                if (c.mDestroyed || (c is Behaviour b ? !b.mEnabled : false) || !c.mGameObject.activeInHierarchy || !c.mGameObject.InScene)
                    continue;
                try { c.EngineUpdate(); }
                catch (Exception e) { PlayerRuntime.LogException(e); }
            }
            RunPhase("LateUpdate");
            PlayerRuntime.RaiseLateTick();
            ResumeCoroutines(true);
            FlushDestroys();
            if (PlayerRuntime.QuitRequested && !mQuitSent)
            {
                mQuitSent = true;
                foreach (MonoBehaviour b in mBehaviours.ToArray())
                    if (b.mRunning)
                        Message(b, "OnApplicationQuit");
                // Then the app's objects go, as when the app closes (OnDestroy saves what they keep).
                foreach (GameObject go in mObjects.ToArray())
                    if (go.InScene && go.mTransform.mParent == null)
                        DestroyNow(go);
                PlayerPrefs.Save();
            }
            if (mPendingScene != null)
            {
                string scene = mPendingScene;
                mPendingScene = null;
                LoadScene(scene);
            }
        }

        static void RunPhase(string name)
        {
            int count = mBehaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = mBehaviours[i];
                if (b.mRunning && b.mStarted)
                    Message(b, name);
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            int count = mCoroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine co = mCoroutines[i];
                if (co.mDone)
                    continue;
                if (co.mOwner.mDestroyed)
                    co.mDone = true;
                else if (co.Ready(endOfFrame))
                    co.Resume();
            }
        }

        // Sends OnApplicationPause(paused) to every running script.
        internal static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in mBehaviours.ToArray())
            {
                MethodInfo m = b.mRunning ? FindMethod(b.GetType(), "OnApplicationPause", 1) : null;
                if (m != null)
                    Call(b, m, new object[] { paused });
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in mObjects)
            {
                go.mDestroyed = true;
                foreach (Component c in go.mComponents)
                    c.mDestroyed = true;
            }
            mObjects.Clear();
            mBehaviours.Clear();
            mTicked.Clear();
            mCoroutines.Clear();
            mPendingDestroy.Clear();
            mPendingScene = null;
            mSuspend = 0;
            mQuitSent = false;
        }
    }
}
