// Stand-in for the Unity engine (UnityEngine) for this project: MonoBehaviour (coroutines, Invoke), yield instructions, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;
		/// <summary>OnEnable was sent and OnDisable not yet.</summary>
		internal bool m_enabledState;
		internal bool m_removing;

		public bool useGUILayout { get; set; } = true;

		public static void print(object message) { Debug.Log(message); }

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutineInternal(routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutineInternal(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMessageMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object r = Engine.Call(this, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			return StartCoroutineInternal(r as IEnumerator, methodName);
		}
		Coroutine StartCoroutineInternal(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_destroyed || m_gameObject == null || !m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			Engine.s_coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_owner == this) Engine.Stop(routine); }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Engine.s_coroutines.ToArray())
				if (c.m_owner == this && c.m_routine == routine) Engine.Stop(c);
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.s_coroutines.ToArray())
				if (c.m_owner == this && c.m_methodName == methodName) Engine.Stop(c);
		}
		public void StopAllCoroutines() { Engine.StopAll(this); }

		// ---- invoke ----
		public void Invoke(string methodName, float time) { Engine.s_invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, due = Time.time + time, rate = -1f }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.s_invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { foreach (var e in Engine.s_invokes) if (e.owner == this) e.cancelled = true; }
		public void CancelInvoke(string methodName) { foreach (var e in Engine.s_invokes) if (e.owner == this && e.method == methodName) e.cancelled = true; }
		public bool IsInvoking() { foreach (var e in Engine.s_invokes) if (e.owner == this && !e.cancelled) return true; return false; }
		public bool IsInvoking(string methodName) { foreach (var e in Engine.s_invokes) if (e.owner == this && !e.cancelled && e.method == methodName) return true; return false; }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal readonly string m_methodName;
		internal bool m_done;
		internal Engine.WaitKind m_wait;
		internal int m_readyFrame;
		internal float m_until;
		internal Coroutine m_child;
		internal bool m_implicitChild;
		internal Func<bool> m_ready;
		internal List<Coroutine> m_waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_owner = owner; m_routine = routine; m_methodName = methodName;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class ScriptableObject : Object
	{
		public ScriptableObject() { }
		public static ScriptableObject CreateInstance(string className)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(className);
				if (t != null) return CreateInstance(t);
			}
			return null;
		}
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Cloner.CreateInstance(type);
			Engine.CallScriptableObjectMessage(so, "Awake");
			Engine.CallScriptableObjectMessage(so, "OnEnable");
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		/// <summary>
		/// Does nothing in this stub; in Unity it marks the object as changed so the editor saves
		/// it.
		/// </summary>
		public void SetDirty() { }
	}
}
