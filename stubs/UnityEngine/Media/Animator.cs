// Stand-in for the Unity engine's Animator, RuntimeAnimatorController, StateMachineBehaviour and
// AnimatorStateInfo (UnityEngine): the animator controller asset becomes a small state graph that the
// player builds per model (states with a length, looping or not, behaviours and animation events;
// transitions on triggers, bools, floats and ints; a finished state goes to its next or the default
// state). No blending: transitions are immediate. Time advances with Time.deltaTime * speed.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of the game's state scripts; Animator gives each animator its own copies.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Snapshot of the state an animator is in.</summary>
    public struct AnimatorStateInfo
    {
        readonly AnimatorState mState;
        readonly float mTime;

        internal AnimatorStateInfo(AnimatorState state, float time) { mState = state; mTime = time; }

        /// <summary>Elapsed time over length; keeps growing past 1 while a looping state repeats.</summary>
        public float normalizedTime
        {
            get { return mState == null ? 0f : (mState.length > 0f ? mTime / mState.length : 1f); }
        }
        public float length { get { return mState == null ? 0f : mState.length; } }
        public bool loop { get { return mState != null && mState.loop; } }
        public int shortNameHash { get { return mState == null ? 0 : mState.shortNameHash; } }
        public int fullPathHash { get { return mState == null ? 0 : mState.fullPathHash; } }
        public int nameHash { get { return fullPathHash; } }
        public int tagHash { get { return mState == null ? 0 : Animator.StringToHash(mState.tag); } }
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return mState != null && (hash == mState.shortNameHash || hash == mState.fullPathHash);
        }
        public bool IsTag(string tag) { return mState != null && mState.tag == tag; }
    }

    /// <summary>A state of the graph (stands in for an animation clip in the controller).</summary>
    public class AnimatorState
    {
        internal readonly StateMachineBehaviour[] mBehaviours;
        internal readonly List<KeyValuePair<float, string>> mEvents = new List<KeyValuePair<float, string>>();

        public readonly string name;
        public float length;
        public bool loop;
        public float speed = 1f;
        public string tag = "";
        /// <summary>State entered when this non-looping state ends; null means the default state.</summary>
        public AnimatorState next;
        public readonly int shortNameHash;
        public readonly int fullPathHash;

        internal AnimatorState(string name, float length, bool loop, StateMachineBehaviour[] behaviours)
        {
            this.name = name;
            this.length = length;
            this.loop = loop;
            mBehaviours = behaviours ?? new StateMachineBehaviour[0];
            shortNameHash = Animator.StringToHash(name);
            fullPathHash = Animator.StringToHash("Base Layer." + name);
        }

        /// <summary>Animation event: at that many seconds into the state, gameObject.SendMessage(functionName).</summary>
        public AnimatorState AddEvent(float time, string functionName)
        {
            mEvents.Add(new KeyValuePair<float, string>(time, functionName));
            return this;
        }

        internal bool Matches(int hash) { return hash == shortNameHash || hash == fullPathHash; }
    }

    /// <summary>An edge of the graph; fires when every condition holds (and the exit time is reached, if set).</summary>
    public class AnimatorTransition
    {
        internal enum Kind { Trigger, Bool, Greater, Less, Equals }
        internal struct Condition { public Kind kind; public int param; public float value; }

        internal readonly List<Condition> mConditions = new List<Condition>();
        /// <summary>Null for an any-state transition.</summary>
        public readonly AnimatorState from;
        public readonly AnimatorState to;
        /// <summary>Normalized time the source state must reach first; negative for none.</summary>
        public float exitTime = -1f;
        /// <summary>Whether an any-state transition may re-enter the state it leads to.</summary>
        public bool canTransitionToSelf;

        internal AnimatorTransition(AnimatorState from, AnimatorState to) { this.from = from; this.to = to; }

        AnimatorTransition Add(Kind kind, string param, float value)
        {
            mConditions.Add(new Condition { kind = kind, param = Animator.StringToHash(param), value = value });
            return this;
        }
        public AnimatorTransition WhenTrigger(string trigger) { return Add(Kind.Trigger, trigger, 1f); }
        public AnimatorTransition WhenBool(string name, bool value) { return Add(Kind.Bool, name, value ? 1f : 0f); }
        public AnimatorTransition WhenGreater(string name, float value) { return Add(Kind.Greater, name, value); }
        public AnimatorTransition WhenLess(string name, float value) { return Add(Kind.Less, name, value); }
        public AnimatorTransition WhenInt(string name, int value) { return Add(Kind.Equals, name, value); }
        public AnimatorTransition AtExitTime(float normalizedTime) { exitTime = normalizedTime; return this; }
    }

    /// <summary>The controller asset: the state graph, shared by every animator that uses it.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimatorState> mStates = new List<AnimatorState>();
        internal readonly List<AnimatorTransition> mTransitions = new List<AnimatorTransition>();

        /// <summary>Entered first and after a state that ends without a next state; the first state added unless set.</summary>
        public AnimatorState defaultState;

        public RuntimeAnimatorController() { }
        public RuntimeAnimatorController(string name) { this.name = name; }

        public AnimatorState AddState(string name, float length, bool loop, params StateMachineBehaviour[] behaviours)
        {
            AnimatorState state = new AnimatorState(name, length, loop, behaviours);
            mStates.Add(state);
            if (defaultState == null)
            {
                defaultState = state;
            }
            return state;
        }

        /// <summary>The state with this name, full path ("Base Layer.Name") or hash of either; null if none.</summary>
        public AnimatorState GetState(string name) { return GetState(Animator.StringToHash(name)); }
        public AnimatorState GetState(int hash)
        {
            foreach (AnimatorState s in mStates)
            {
                if (s.Matches(hash)) return s;
            }
            return null;
        }

        /// <summary>Transition without conditions; from null means any state.</summary>
        public AnimatorTransition AddTransition(AnimatorState from, AnimatorState to)
        {
            if (to == null) throw new ArgumentException("transition needs a target state");
            AnimatorTransition t = new AnimatorTransition(from, to);
            mTransitions.Add(t);
            return t;
        }
        public AnimatorTransition AddTransition(AnimatorState from, AnimatorState to, string trigger)
        {
            return AddTransition(from, to).WhenTrigger(trigger);
        }
        public AnimatorTransition AddTransition(AnimatorState from, AnimatorState to, string boolName, bool value)
        {
            return AddTransition(from, to).WhenBool(boolName, value);
        }
        /// <summary>By state names; from "any" (or null) means any state.</summary>
        public AnimatorTransition AddTransition(string from, string to, string trigger)
        {
            return AddTransition(Named(from), Named(to), trigger);
        }
        public AnimatorTransition AddTransition(string from, string to, string boolName, bool value)
        {
            return AddTransition(Named(from), Named(to), boolName, value);
        }

        AnimatorState Named(string name)
        {
            if (name == null || name == "any") return null;
            AnimatorState s = GetState(name);
            if (s == null) throw new ArgumentException("no animator state " + name);
            return s;
        }
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController mController;
        Dictionary<int, float> mParams = new Dictionary<int, float>();
        Dictionary<AnimatorState, StateMachineBehaviour[]> mInstances = new Dictionary<AnimatorState, StateMachineBehaviour[]>();
        AnimatorState mCurrent;
        float mTime;
        AnimatorState mPending;
        float mPendingTime;
        int mSwitches;

        public float speed = 1f;
        /// <summary>
        /// Only stored and copied here, so nothing moves the transform. In Unity, setting this to
        /// true applies the animation's root motion to the object.
        /// </summary>
        public bool applyRootMotion;

        /// <summary>Setting it (even to the same controller) restarts the graph and clears the parameters.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return mController; }
            set
            {
                mController = value;
                mParams.Clear();
                mInstances.Clear();
                mCurrent = mPending = null;
                mTime = 0f;
            }
        }

        // ---- builder for the player (works on the controller, making one if needed) ----
        RuntimeAnimatorController Graph
        {
            get
            {
                if (mController == null) mController = new RuntimeAnimatorController(name);
                return mController;
            }
        }
        public AnimatorState AddState(string name, float length, bool loop, params StateMachineBehaviour[] behaviours)
        {
            return Graph.AddState(name, length, loop, behaviours);
        }
        public AnimatorState defaultState { get { return Graph.defaultState; } set { Graph.defaultState = value; } }
        public AnimatorState GetState(string name) { return Graph.GetState(name); }
        public AnimatorTransition AddTransition(AnimatorState from, AnimatorState to) { return Graph.AddTransition(from, to); }
        public AnimatorTransition AddTransition(AnimatorState from, AnimatorState to, string trigger) { return Graph.AddTransition(from, to, trigger); }
        public AnimatorTransition AddTransition(AnimatorState from, AnimatorState to, string boolName, bool value) { return Graph.AddTransition(from, to, boolName, value); }
        public AnimatorTransition AddTransition(string from, string to, string trigger) { return Graph.AddTransition(from, to, trigger); }
        public AnimatorTransition AddTransition(string from, string to, string boolName, bool value) { return Graph.AddTransition(from, to, boolName, value); }

        // ---- Unity API ----
        /// <summary>Stable hash of a name (CRC-32), as the controller's hashes.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (char ch in name ?? "")
            {
                crc ^= (byte)ch;
                for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        float Param(int id) { float v; return mParams.TryGetValue(id, out v) ? v : 0f; }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { mParams[id] = 1f; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { mParams[id] = 0f; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { mParams[id] = value ? 1f : 0f; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return Param(id) != 0f; }
        public void SetFloat(string name, float value) { mParams[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { mParams[id] = value; }
        public float GetFloat(string name) { return Param(StringToHash(name)); }
        public float GetFloat(int id) { return Param(id); }
        public void SetInteger(string name, int value) { mParams[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { mParams[id] = value; }
        public int GetInteger(string name) { return (int)Param(StringToHash(name)); }
        public int GetInteger(int id) { return (int)Param(id); }

        /// <summary>Goes to the state on the next update; the default time keeps a state that is already playing.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // If there is no controller, or no state matches the name or hash, the call returns
            // silently. Unity logs a warning that the state could not be found.
            AnimatorState state = mController == null ? null : mController.GetState(stateNameHash);
            if (state == null) return;
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (state == mCurrent && mPending == null) return;
                normalizedTime = 0f;
            }
            mPending = state;
            mPendingTime = normalizedTime * state.length;
        }
        /// <summary>
        /// transitionDuration is ignored in both CrossFade overloads, and the switch happens at
        /// once, as with Play. Unity blends from the current state to the target over that
        /// duration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTime);
        }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateNameHash, layer, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(mCurrent, mTime); }
        /// <summary>
        /// Always returns an empty snapshot, with zero hashes, length and time. Unity returns the
        /// destination state's info while a transition is running.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(null, 0f); }
        /// <summary>
        /// Always false here. Unity returns true while a transition between states is under way.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }
        /// <summary>
        /// Fixed at 1. Unity counts the layers of the assigned controller.
        /// </summary>
        public int layerCount { get { return 1; } }
        public bool isInitialized { get { return mCurrent != null; } }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            T[] all = GetBehaviours<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> found = new List<T>();
            if (mController != null)
            {
                foreach (AnimatorState s in mController.mStates)
                {
                    foreach (StateMachineBehaviour b in Instances(s))
                    {
                        if (b is T) found.Add((T)b);
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>Back to the default state on the next update, parameters kept.</summary>
        public void Rebind()
        {
            mCurrent = mPending = null;
            mTime = 0f;
        }

        /// <summary>Advances the graph by deltaTime (scaled by speed), as the engine does every frame.</summary>
        public void Update(float deltaTime)
        {
            RuntimeAnimatorController c = mController;
            if (c == null || c.defaultState == null) return;
            if (mCurrent == null && mPending == null)
            {
                mPending = c.defaultState;
                mPendingTime = 0f;
            }
            if (mPending != null)
            {
                AnimatorState target = mPending;
                mPending = null;
                SwitchTo(target, mPendingTime);
                return;
            }

            int switches = mSwitches;
            AnimatorState state = mCurrent;
            float prev = mTime;
            mTime += deltaTime * speed * state.speed;
            FireEvents(state, prev, mTime);
            if (switches != mSwitches) return;
            foreach (StateMachineBehaviour b in Instances(state))
            {
                b.OnStateUpdate(this, new AnimatorStateInfo(state, mTime), 0);
                if (switches != mSwitches) return;
            }
            if (mPending != null || TryTransition(c)) return;
            if (!state.loop && mTime >= state.length)
            {
                SwitchTo(state.next ?? c.defaultState, 0f);
            }
        }

        internal override void EngineUpdate()
        {
            Update(Time.deltaTime);
        }

        void FireEvents(AnimatorState state, float prev, float now)
        {
            if (state.mEvents.Count == 0 || now <= prev) return;
            int switches = mSwitches;
            float len = state.length;
            // Loops repeat the events every length; k counts the passes over the state.
            int first = state.loop && len > 0f ? (int)Math.Floor(prev / len) : 0;
            int last = state.loop && len > 0f ? (int)Math.Floor(now / len) : 0;
            for (int k = first; k <= last; k++)
            {
                foreach (KeyValuePair<float, string> e in state.mEvents)
                {
                    float at = k * len + e.Key;
                    bool hit = at > prev && at <= now || (at == 0f && prev == 0f);
                    if (!hit) continue;
                    gameObject.SendMessage(e.Value);
                    if (switches != mSwitches) return;
                }
            }
        }

        bool TryTransition(RuntimeAnimatorController c)
        {
            float norm = mCurrent.length > 0f ? mTime / mCurrent.length : 1f;
            // Any-state transitions come first, as in the engine.
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (AnimatorTransition t in c.mTransitions)
                {
                    if (pass == 0 ? t.from != null : t.from != mCurrent) continue;
                    if (pass == 0 && t.to == mCurrent && !t.canTransitionToSelf) continue;
                    if (t.exitTime >= 0f && norm < t.exitTime) continue;
                    if (!Holds(t)) continue;
                    foreach (AnimatorTransition.Condition cond in t.mConditions)
                    {
                        if (cond.kind == AnimatorTransition.Kind.Trigger) mParams[cond.param] = 0f;
                    }
                    SwitchTo(t.to, 0f);
                    return true;
                }
            }
            return false;
        }

        bool Holds(AnimatorTransition t)
        {
            foreach (AnimatorTransition.Condition cond in t.mConditions)
            {
                float v = Param(cond.param);
                bool ok;
                switch (cond.kind)
                {
                    case AnimatorTransition.Kind.Trigger: ok = v != 0f; break;
                    case AnimatorTransition.Kind.Bool: ok = (v != 0f) == (cond.value != 0f); break;
                    case AnimatorTransition.Kind.Greater: ok = v > cond.value; break;
                    case AnimatorTransition.Kind.Less: ok = v < cond.value; break;
                    default: ok = v == cond.value; break;
                }
                if (!ok) return false;
            }
            return true;
        }

        void SwitchTo(AnimatorState state, float time)
        {
            int id = ++mSwitches;
            AnimatorState old = mCurrent;
            if (old != null)
            {
                foreach (StateMachineBehaviour b in Instances(old))
                {
                    b.OnStateExit(this, new AnimatorStateInfo(old, mTime), 0);
                    if (id != mSwitches) return;
                }
            }
            mCurrent = state;
            mTime = time;
            foreach (StateMachineBehaviour b in Instances(state))
            {
                b.OnStateEnter(this, new AnimatorStateInfo(state, mTime), 0);
                if (id != mSwitches) return;
            }
        }

        /// <summary>This animator's own copies of a state's behaviours, made on first use.</summary>
        StateMachineBehaviour[] Instances(AnimatorState state)
        {
            StateMachineBehaviour[] list;
            if (!mInstances.TryGetValue(state, out list))
            {
                list = new StateMachineBehaviour[state.mBehaviours.Length];
                for (int i = 0; i < list.Length; i++) list[i] = CloneBehaviour(state.mBehaviours[i]);
                mInstances[state] = list;
            }
            return list;
        }

        static StateMachineBehaviour CloneBehaviour(StateMachineBehaviour source)
        {
            StateMachineBehaviour copy = (StateMachineBehaviour)Activator.CreateInstance(source.GetType(), true);
            const BindingFlags kFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = source.GetType(); t != typeof(StateMachineBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(kFields)) f.SetValue(copy, f.GetValue(source));
            }
            copy.name = source.name;
            return copy;
        }

        protected internal override void OnCopiedFrom(Component source, Func<Object, Object> remap)
        {
            base.OnCopiedFrom(source, remap);
            Animator a = (Animator)source;
            // The controller (graph) is a shared asset; the copy gets its own parameters and behaviours
            // and starts over in the default state.
            mController = a.mController;
            mParams = new Dictionary<int, float>(a.mParams);
            mInstances = new Dictionary<AnimatorState, StateMachineBehaviour[]>();
            mCurrent = mPending = null;
            mTime = 0f;
            speed = a.speed;
            applyRootMotion = a.applyRootMotion;
        }
    }
}
