// Stand-in for the NGUI toolkit: EventDelegate, a callback kept either as a delegate or as target + method name (+ parameters read from objects' fields).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument of the method: a constant value, or the value of a field/property of an object.</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		[NonSerialized] public Type expectedType = typeof(void);
		[NonSerialized] object mValue;

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object val) { mValue = val; }

		public object value
		{
			get
			{
				if (mValue != null) return mValue;
				if (obj == null) return null;
				if (string.IsNullOrEmpty(this.field)) return obj;
				Type t = obj.GetType();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
				FieldInfo f = t.GetField(this.field, flags);
				if (f != null) return f.GetValue(obj);
				PropertyInfo p = t.GetProperty(this.field, flags);
				return p != null && p.CanRead ? p.GetValue(obj, null) : null;
			}
			set { mValue = value; }
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	/// <summary>Removed from its list after it has run once.</summary>
	public bool oneShot = false;

	[NonSerialized] Callback mCachedCallback;
	[NonSerialized] MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mCachedCallback = null; mMethod = null; mParameters = null; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; mCachedCallback = null; mMethod = null; mParameters = null; }
	}

	/// <summary>One entry per parameter of the target method (found when first asked for).</summary>
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo m = FindMethod();
				int n = m != null ? m.GetParameters().Length : 0;
				mParameters = new Parameter[n];
				for (int i = 0; i < n; i++) mParameters[i] = new Parameter { expectedType = m.GetParameters()[i].ParameterType };
			}
			return mParameters;
		}
	}

	public bool isValid
	{
		get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	public bool isEnabled
	{
		get
		{
			if (mCachedCallback != null) { var mb = mCachedCallback.Target as MonoBehaviour; return mb == null || mb.enabled; }
			return mTarget != null && mTarget.enabled;
		}
	}

	public void Set(Callback call)
	{
		Clear();
		if (call == null) return;
		if (call.Target is MonoBehaviour mb && call.Method.GetParameters().Length == 0 && !call.Method.Name.Contains("<"))
		{
			mTarget = mb;
			mMethodName = call.Method.Name;
		}
		mCachedCallback = call;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		mTarget = target;
		mMethodName = methodName;
	}

	public void Clear()
	{
		mTarget = null; mMethodName = null; mParameters = null; mCachedCallback = null; mMethod = null;
	}

	MethodInfo FindMethod()
	{
		if (mMethod != null) return mMethod;
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == mMethodName && !m.IsGenericMethodDefinition) { mMethod = m; break; }
		return mMethod;
	}

	/// <summary>Calls the callback; false when there is nothing to call.</summary>
	public bool Execute()
	{
		if (mCachedCallback != null && (mParameters == null || mParameters.Length == 0))
		{
			if (mCachedCallback.Target is UnityEngine.Object uo && uo == null) return false;
			mCachedCallback();
			return true;
		}
		if (mTarget == null) return false;
		MethodInfo m = FindMethod();
		if (m == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return false;
		}
		ParameterInfo[] ps = m.GetParameters();
		object[] args = null;
		if (ps.Length > 0)
		{
			Parameter[] given = parameters;
			args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				object v = i < given.Length && given[i] != null ? given[i].value : null;
				if (v == null && ps[i].ParameterType.IsValueType) v = Activator.CreateInstance(ps[i].ParameterType);
				args[i] = v;
			}
		}
		try { m.Invoke(mTarget, args); }
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		return true;
	}

	public override string ToString()
	{
		if (mTarget != null) return mTarget.GetType().Name + "/" + mMethodName;
		return mCachedCallback != null ? mCachedCallback.Method.Name : "[delegate]";
	}

	bool SameAs(Callback call)
	{
		if (call == null) return false;
		if (mCachedCallback != null) return mCachedCallback.Equals(call);
		return call.Target is MonoBehaviour mb && mTarget == mb && mMethodName == call.Method.Name;
	}

	// ---- lists ----

	/// <summary>Runs every delegate of the list (one-shot ones are removed after running).</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			i++;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
		return false;
	}

	/// <summary>Clears the list and puts only this callback in it.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	/// <summary>Adds the callback unless the list holds it already.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.SameAs(callback)) return d;
		EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		if (list.Contains(ev)) return;
		if (ev.mCachedCallback != null || ev.mParameters != null && ev.mParameters.Length > 0)
		{
			// one that carries parameters or a callback is added as it is (the caller may keep it to Remove later)
			ev.oneShot = oneShot;
			list.Add(ev);
			return;
		}
		foreach (EventDelegate d in list)
			if (d != null && d.mCachedCallback == null && d.mTarget == ev.mTarget && d.mMethodName == ev.mMethodName && (d.mParameters == null || d.mParameters.Length == 0)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null && list[i].SameAs(callback)) { list.RemoveAt(i); return true; }
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return false;
		return list.Remove(ev);
	}
}
