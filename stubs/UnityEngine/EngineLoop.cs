// Stands in for the Unity engine's player loop: the host program calls EngineLoop.RunFrame once per frame.
// Order of a frame as the engine runs it: pending Starts, FixedUpdate steps, Update, Invokes, coroutines,
// LateUpdate, end-of-frame coroutines, then the destroys and the level load that were asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		// ---- time ----
		internal static float s_Time;
		internal static float s_DeltaTime;
		internal static float s_UnscaledDeltaTime;
		internal static float s_RealtimeSinceStartup;
		internal static float s_FixedTime;
		internal static float s_FixedDeltaTime = 0.02f;
		internal static float s_MaximumDeltaTime = 0.3333333f;
		internal static float s_TimeScale = 1f;
		internal static int s_FrameCount;
		internal static bool s_InFixedUpdate;
		static float s_FixedAccumulator;

		static bool s_QuitRequested;
		static bool s_QuitNotified;

		static readonly LinkedList<MonoBehaviour> s_Behaviours = new LinkedList<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<Object> s_PendingDestroys = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> s_TimedDestroys = new List<KeyValuePair<Object, float>>();
		static string s_PendingLevel;
		static AsyncOperation s_PendingLevelOp;

		sealed class InvokeEntry
		{
			public MonoBehaviour Target;
			public string Method;
			public float Time;
			public float Rate;
			public bool Removed;
		}

		/// <summary>True once the game has called Application.Quit: the host stops running frames.</summary>
		public static bool QuitRequested
		{
			get { return s_QuitRequested; }
			set { s_QuitRequested = value; }
		}

		/// <summary>Runs one frame that lasted deltaTime seconds of real time.</summary>
		public static void RunFrame(float deltaTime)
		{
			if (deltaTime < 0f) deltaTime = 0f;
			s_FrameCount++;
			s_UnscaledDeltaTime = deltaTime;
			// realtimeSinceStartup here grows only by the deltaTime passed to RunFrame, unlike
			// Unity, where it reads the real clock and also moves on within a frame.
			s_RealtimeSinceStartup += deltaTime;
			float scaled = Math.Min(deltaTime, s_MaximumDeltaTime) * s_TimeScale;
			s_DeltaTime = scaled;
			s_Time += scaled;
			Input.BeginFrame();

			RunStarts();

			s_FixedAccumulator += scaled;
			int steps = 0;
			while (s_FixedDeltaTime > 0f && s_FixedAccumulator >= s_FixedDeltaTime && steps < 16)
			{
				s_FixedAccumulator -= s_FixedDeltaTime;
				s_FixedTime += s_FixedDeltaTime;
				steps++;
				s_InFixedUpdate = true;
				try
				{
					// Each fixed step runs only FixedUpdate and fixed-step coroutines, while Unity
					// also advances its physics simulation on every fixed step.
					CallAll("FixedUpdate");
					RunCoroutines(Phase.Fixed);
				}
				finally
				{
					s_InFixedUpdate = false;
				}
			}
			if (steps == 16) s_FixedAccumulator = 0f;

			CallAll("Update");
			RunInvokes();
			RunCoroutines(Phase.Update);
			CallAll("LateUpdate");
			RunCoroutines(Phase.EndOfFrame);

			RunDestroys();
			RunLevelLoad();
			Input.EndFrame();

			if (s_QuitRequested && !s_QuitNotified)
			{
				s_QuitNotified = true;
				foreach (MonoBehaviour mb in Behaviours())
				{
					if (!mb.m_Destroyed) CallHook(mb, "OnApplicationQuit");
				}
				PlayerPrefs.Save();
			}
		}

		/// <summary>Destroys every object and resets time, the loaded level and the quit flag (for tests).</summary>
		public static void Reset()
		{
			foreach (Object o in Object.Snapshot())
			{
				GameObject go = o as GameObject;
				if ((object)go != null && !go.m_Destroyed && (object)go.m_Transform.m_Parent == null) go.DestroyNow();
			}
			foreach (Object o in Object.Snapshot())
			{
				if (!o.m_Destroyed) o.m_Destroyed = true;
			}
			foreach (Object o in Object.Snapshot()) o.RemoveLive();
			s_Behaviours.Clear();
			s_StartQueue.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroys.Clear();
			s_TimedDestroys.Clear();
			s_PendingLevel = null;
			s_PendingLevelOp = null;
			s_Time = s_DeltaTime = s_UnscaledDeltaTime = s_RealtimeSinceStartup = 0f;
			s_FixedTime = s_FixedAccumulator = 0f;
			s_FixedDeltaTime = 0.02f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
			s_QuitRequested = false;
			s_QuitNotified = false;
			Application.ResetState();
			PlayerPrefs.ResetCache();
			Input.Reset();
		}

		// ---- behaviours ----

		internal static void Register(MonoBehaviour mb)
		{
			if (mb.m_BehaviourNode == null) mb.m_BehaviourNode = s_Behaviours.AddLast(mb);
		}

		internal static void Unregister(MonoBehaviour mb)
		{
			if (mb.m_BehaviourNode != null && mb.m_BehaviourNode.List != null) s_Behaviours.Remove(mb.m_BehaviourNode);
			mb.m_BehaviourNode = null;
			s_StartQueue.Remove(mb);
		}

		static MonoBehaviour[] Behaviours()
		{
			MonoBehaviour[] list = new MonoBehaviour[s_Behaviours.Count];
			s_Behaviours.CopyTo(list, 0);
			return list;
		}

		internal static void QueueStart(MonoBehaviour mb)
		{
			s_StartQueue.Add(mb);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 8 && s_StartQueue.Count > 0; pass++)
			{
				MonoBehaviour[] queue = s_StartQueue.ToArray();
				s_StartQueue.Clear();
				foreach (MonoBehaviour mb in queue)
				{
					if (mb.m_Destroyed || mb.m_Started) continue;
					if (!mb.m_EnabledActive)
					{
						// Start waits until the behaviour is enabled on an active object.
						mb.m_StartQueued = false;
						continue;
					}
					mb.m_Started = true;
					mb.m_StartQueued = false;
					object r = CallHook(mb, "Start");
					IEnumerator routine = r as IEnumerator;
					if (routine != null && !mb.m_Destroyed) StartCoroutine(mb, routine, "Start");
				}
			}
		}

		static void CallAll(string hook)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.m_Destroyed || !mb.m_EnabledActive || !mb.m_Started) continue;
				MethodInfo mi = FindHook(mb.GetType(), hook, 0);
				if (mi != null) SafeInvoke(mi, mb, null);
			}
		}

		// ---- reflection ----

		static readonly Dictionary<ValueTuple<Type, string, int>, MethodInfo> s_Hooks = new Dictionary<ValueTuple<Type, string, int>, MethodInfo>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static MethodInfo FindHook(Type type, string name, int paramCount)
		{
			ValueTuple<Type, string, int> key = new ValueTuple<Type, string, int>(type, name, paramCount);
			MethodInfo found;
			lock (s_Hooks)
			{
				if (s_Hooks.TryGetValue(key, out found)) return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == paramCount)
					{
						found = mi;
						break;
					}
				}
				if (found != null) break;
			}
			lock (s_Hooks) s_Hooks[key] = found;
			return found;
		}

		internal static object CallHook(Object target, string name)
		{
			MethodInfo mi = FindHook(target.GetType(), name, 0);
			if (mi == null) return null;
			return SafeInvoke(mi, target, null);
		}

		internal static MethodInfo FindMessageMethod(Type type, string name, object value)
		{
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 0) { if (zero == null) zero = mi; }
					else if (ps.Length == 1 && one == null)
					{
						Type pt = ps[0].ParameterType;
						if (value == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(value)) one = mi;
					}
				}
			}
			if (value != null) return one ?? zero;
			return zero ?? one;
		}

		internal static object SafeInvoke(MethodInfo mi, object target, object[] args)
		{
			try
			{
				return mi.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static Type FindType(string typeName)
		{
			if (string.IsNullOrEmpty(typeName)) return null;
			lock (s_Types)
			{
				Type cached;
				if (s_Types.TryGetValue(typeName, out cached)) return cached;
			}
			Type found = null;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(typeName, false);
				if (t != null) { found = t; break; }
			}
			if (found == null)
			{
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
					{
						if (t != null && t.Name == typeName && typeof(Object).IsAssignableFrom(t)) { found = t; break; }
					}
					if (found != null) break;
				}
			}
			if (found == null && !s_ReferencesLoaded)
			{
				// The type may be in an assembly no code has used yet (a plugin's, before its first
				// call): the assemblies the loaded ones reference are loaded, and it is looked for again.
				s_ReferencesLoaded = true;
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					foreach (AssemblyName name in asm.GetReferencedAssemblies())
					{
						try { Assembly.Load(name); }
						catch (Exception) { }
					}
				}
				return FindType(typeName);
			}
			if (found != null)
			{
				lock (s_Types) s_Types[typeName] = found;
			}
			return found;
		}

		static bool s_ReferencesLoaded;

		// ---- coroutines ----

		enum Phase { Update, Fixed, EndOfFrame }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner.m_Destroyed) return null;
			if ((object)owner.m_GameObject != null && !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Root = routine;
			co.m_MethodName = methodName;
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					co.m_Stack.Push(nested);
					continue;
				}
				Coroutine awaited = y as Coroutine;
				if (awaited != null && awaited.m_Done) continue;
				co.m_Wait = y;
				co.m_ResumeFrame = s_FrameCount + 1;
				WaitForSeconds ws = y as WaitForSeconds;
				if (ws != null) co.m_ResumeTime = s_Time + ws.m_Seconds;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			co.m_Stack.Clear();
			s_Coroutines.Remove(co);
		}

		static bool IsReady(Coroutine co, Phase phase)
		{
			object w = co.m_Wait;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
			if (phase != Phase.Update) return false;
			if (w is WaitForSeconds) return s_FrameCount >= co.m_ResumeFrame && s_Time >= co.m_ResumeTime;
			Coroutine other = w as Coroutine;
			if (other != null) return other.m_Done;
			WWW www = w as WWW;
			if (www != null) return www.isDone;
			AsyncOperation op = w as AsyncOperation;
			if (op != null) return op.isDone;
			return s_FrameCount >= co.m_ResumeFrame;
		}

		static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				MonoBehaviour owner = co.m_Owner;
				if (owner.m_Destroyed || ((object)owner.m_GameObject != null && !owner.m_GameObject.activeInHierarchy))
				{
					Finish(co);
					continue;
				}
				if (IsReady(co, phase)) Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if ((object)co.m_Owner == (object)owner && (match == null || match(co))) Finish(co);
			}
		}

		// ---- invoke ----

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.Target = target;
			e.Method = method;
			e.Time = s_Time + Math.Max(0f, delay);
			e.Rate = rate;
			s_Invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour target, string method)
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if ((object)e.Target == (object)target && (method == null || e.Method == method))
				{
					e.Removed = true;
					s_Invokes.Remove(e);
				}
			}
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			foreach (InvokeEntry e in s_Invokes)
			{
				if (!e.Removed && (object)e.Target == (object)target && (method == null || e.Method == method)) return true;
			}
			return false;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.Removed || e.Time > s_Time) continue;
				if (e.Target.m_Destroyed)
				{
					e.Removed = true;
					s_Invokes.Remove(e);
					continue;
				}
				if (e.Rate > 0f) e.Time += e.Rate;
				else
				{
					e.Removed = true;
					s_Invokes.Remove(e);
				}
				MethodInfo mi = FindHook(e.Target.GetType(), e.Method, 0);
				if (mi == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called.");
					continue;
				}
				SafeInvoke(mi, e.Target, null);
			}
		}

		// ---- destroy and level load ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (delay > 0f)
			{
				s_TimedDestroys.Add(new KeyValuePair<Object, float>(obj, s_Time + delay));
				return;
			}
			if (obj.m_DestroyPending) return;
			obj.m_DestroyPending = true;
			s_PendingDestroys.Add(obj);
		}

		static void RunDestroys()
		{
			for (int i = s_TimedDestroys.Count - 1; i >= 0; i--)
			{
				if (s_TimedDestroys[i].Value <= s_Time)
				{
					Object o = s_TimedDestroys[i].Key;
					s_TimedDestroys.RemoveAt(i);
					ScheduleDestroy(o, 0f);
				}
			}
			while (s_PendingDestroys.Count > 0)
			{
				Object[] list = s_PendingDestroys.ToArray();
				s_PendingDestroys.Clear();
				foreach (Object o in list)
				{
					o.m_DestroyPending = false;
					if (!o.m_Destroyed) o.DestroyNow();
				}
			}
		}

		internal static void RequestLevel(string name, AsyncOperation op)
		{
			s_PendingLevel = name;
			s_PendingLevelOp = op;
		}

		static void RunLevelLoad()
		{
			if (s_PendingLevel == null) return;
			string name = s_PendingLevel;
			AsyncOperation op = s_PendingLevelOp;
			s_PendingLevel = null;
			s_PendingLevelOp = null;
			foreach (GameObject go in GameObject.SceneObjects())
			{
				if (go.m_Destroyed || (object)go.m_Transform.m_Parent != null) continue;
				if (go.m_DontDestroyOnLoad) continue;
				go.DestroyNow();
			}
			RunDestroys();
			int level = Application.SetLoadedLevel(name);
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.m_Destroyed) continue;
				MethodInfo mi = FindHook(mb.GetType(), "OnLevelWasLoaded", 1);
				if (mi != null) SafeInvoke(mi, mb, new object[] { level });
			}
			if (op != null)
			{
				op.m_Progress = 1f;
				op.m_IsDone = true;
			}
		}
	}

	public static class Time
	{
		public static float time { get { return EngineLoop.s_InFixedUpdate ? EngineLoop.s_FixedTime : EngineLoop.s_Time; } }
		public static float deltaTime { get { return EngineLoop.s_InFixedUpdate ? EngineLoop.s_FixedDeltaTime : EngineLoop.s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return EngineLoop.s_UnscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return EngineLoop.s_RealtimeSinceStartup; } }
		public static int frameCount { get { return EngineLoop.s_FrameCount; } }
		public static float timeScale
		{
			get { return EngineLoop.s_TimeScale; }
			set
			{
				if (value < 0f || value > 100f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
				EngineLoop.s_TimeScale = value;
			}
		}
	}
}
