// Stands in for the Unity engine (UnityEngine.MonoBehaviour, ScriptableObject, Coroutine and yield instructions):
// the game's scripts, called by name through reflection as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_StartQueued;
		internal bool m_EnabledActive;
		internal LinkedListNode<MonoBehaviour> m_BehaviourNode;


		internal override void ResetAfterCopy()
		{
			m_Awoken = false;
			m_Started = false;
			m_StartQueued = false;
			m_EnabledActive = false;
			m_BehaviourNode = null;
		}

		internal override void UpdateLifecycle(bool live)
		{
			if (m_Destroyed) return;
			if (live && !m_Awoken)
			{
				m_Awoken = true;
				EngineLoop.Register(this);
				EngineLoop.CallHook(this, "Awake");
				if (m_Destroyed || (object)m_GameObject == null) return;
				live = m_GameObject.activeInHierarchy && !m_GameObject.m_IsAsset;
			}
			bool should = live && m_Enabled && m_Awoken;
			if (should && !m_EnabledActive)
			{
				m_EnabledActive = true;
				EngineLoop.CallHook(this, "OnEnable");
				if (!m_Started && !m_StartQueued)
				{
					m_StartQueued = true;
					EngineLoop.QueueStart(this);
				}
			}
			else if (!should && m_EnabledActive)
			{
				m_EnabledActive = false;
				EngineLoop.CallHook(this, "OnDisable");
			}
		}

		internal override void DestroyComponent(bool live)
		{
			if (m_Destroyed) return;
			if (m_EnabledActive)
			{
				m_EnabledActive = false;
				EngineLoop.CallHook(this, "OnDisable");
			}
			if (m_Awoken) EngineLoop.CallHook(this, "OnDestroy");
			EngineLoop.StopCoroutines(this, null);
			EngineLoop.CancelInvokes(this, null);
			EngineLoop.Unregister(this);
			base.DestroyComponent(live);
		}

		public static void print(object message) { Debug.Log(message); }

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// A null routine gives null here, unlike Unity, which throws a NullReferenceException.
			if (routine == null) return null;
			// No check that the game object is active: Unity logs an error and starts nothing for
			// an inactive object, while this stub starts the routine anyway.
			return EngineLoop.StartCoroutine(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo mi = EngineLoop.FindMessageMethod(GetType(), methodName, value);
			if (mi == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object result = EngineLoop.SafeInvoke(mi, this, mi.GetParameters().Length == 0 ? null : new object[] { value });
			IEnumerator routine = result as IEnumerator;
			if (routine == null) return null;
			return EngineLoop.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.m_MethodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.m_Root == routine); }
		public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, null); }

		// ---- invoke ----

		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineLoop.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvokes(this, methodName); }
		public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
	}

	public class ScriptableObject : Object
	{
		public ScriptableObject() { }

		public static ScriptableObject CreateInstance(string className)
		{
			Type t = EngineLoop.FindType(className);
			return t == null ? null : CreateInstance(t);
		}
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.m_Name = string.Empty;
			EngineLoop.CallHook(so, "Awake");
			EngineLoop.CallHook(so, "OnEnable");
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			EngineLoop.CallHook(this, "OnDisable");
			EngineLoop.CallHook(this, "OnDestroy");
			base.DestroyNow();
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal object m_Wait;
		internal int m_ResumeFrame;
		internal float m_ResumeTime;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Every operation reads as done, with full progress, from the start, and priority is only
		/// stored; in Unity these report the real operation's state until it finishes.
		/// </summary>
		internal bool m_IsDone = true;
		internal float m_Progress = 1f;
		int m_Priority;

		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_Progress; } }
		public int priority { get { return m_Priority; } set { m_Priority = value; } }
	}
}
