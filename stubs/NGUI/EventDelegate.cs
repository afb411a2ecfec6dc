// Stand-in for NGUI's EventDelegate: a serialisable (target, method name) binding called by reflection
// (private methods too), or a plain callback; static helpers run and edit lists of them.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[System.NonSerialized] Callback mCallback;
	public bool oneShot;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCallback = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mCallback = null; } }

	public bool isValid
	{
		get
		{
			if (mCallback != null)
			{
				Object owner = mCallback.Target as Object;
				return ReferenceEquals(owner, null) || owner != null;
			}
			return mTarget != null && !string.IsNullOrEmpty(mMethodName);
		}
	}

	public bool Execute()
	{
		if (!isValid) return false;
		if (mCallback != null) { mCallback(); return true; }
		MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
		if (method == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName);
			return false;
		}
		ParameterInfo[] pars = method.GetParameters();
		// Each parameter gets its type's default value (zero or null). NGUI instead passes the
		// values bound in the delegate's serialised parameter list.
		object[] args = new object[pars.Length];
		for (int i = 0; i < pars.Length; ++i)
			args[i] = pars[i].ParameterType.IsValueType ? System.Activator.CreateInstance(pars[i].ParameterType) : null;
		try { method.Invoke(mTarget, args); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	internal static MethodInfo FindMethod(System.Type type, string name, bool noArgsOnly = false)
	{
		const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (System.Type t = type; t != null; t = t.BaseType)
		{
			MethodInfo best = null;
			foreach (MethodInfo m in t.GetMethods(kFlags))
				if (m.Name == name && (best == null || m.GetParameters().Length < best.GetParameters().Length)) best = m;
			if (best != null && (!noArgsOnly || best.GetParameters().Length == 0)) return best;
		}
		return null;
	}

	public override string ToString()
	{
		return (mTarget != null ? mTarget.GetType().Name : "null") + "/" + mMethodName;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null) { ++i; continue; }
			// An exception thrown by a delegate leaves this loop, so the rest of the list does not
			// run. NGUI instead catches the exception, logs it and goes on with the list.
			del.Execute();
			if (i >= list.Count || list[i] != del) continue;
			if (del.oneShot) list.RemoveAt(i); else ++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
		return false;
	}

	// Appends; adding the same binding twice makes it run twice.
	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
	{
		// NGUI's Add skips a delegate equal to one already in the list and stores a copy. This
		// stub appends the given instance every time.
		if (list != null && ev != null) list.Add(ev);
		return ev;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, new EventDelegate(callback));
	}

	public static EventDelegate Set(List<EventDelegate> list, EventDelegate ev)
	{
		if (list != null) { list.Clear(); Add(list, ev); }
		return ev;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		return Set(list, new EventDelegate(callback));
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del == ev || (del != null && del.mTarget == ev.mTarget && del.mMethodName == ev.mMethodName && del.mCallback == ev.mCallback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
