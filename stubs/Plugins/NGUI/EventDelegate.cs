// Stand-in for NGUI's EventDelegate: a callback, or a method of a MonoBehaviour named by string,
// kept in the lists (onClick, onChange, onSubmit, onFinished ...) that the widgets run.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	/// <summary>
	/// One argument of a method named by string: the object given.
	/// </summary>
	public class Parameter
	{
		public UnityEngine.Object obj;

		public Type expectedType = typeof(void);

		public object value
		{
			get { return obj; }
		}
	}

	public bool oneShot;

	private Callback mCallback;

	private MonoBehaviour mTarget;

	private MethodInfo mMethod;

	private Parameter[] mParameters;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	/// <summary>
	/// Calls the method of that name on the target (public or not); its arguments are the
	/// entries of parameters, one per argument of the method.
	/// </summary>
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		if (target != null && !string.IsNullOrEmpty(methodName))
		{
			for (Type t = target.GetType(); t != null && mMethod == null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == methodName)
					{
						mMethod = mi;
						break;
					}
				}
			}
		}
		mParameters = new Parameter[mMethod != null ? mMethod.GetParameters().Length : 0];
	}

	public Parameter[] parameters
	{
		get { return mParameters; }
	}

	/// <summary>
	/// Runs the call; false when there is nothing to run (the target is gone or has no such
	/// method).
	/// </summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			if (mCallback.Target is UnityEngine.Object && (UnityEngine.Object)mCallback.Target == null)
			{
				return false;
			}
			mCallback();
			return true;
		}
		if (mMethod == null || mTarget == null)
		{
			return false;
		}
		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; i++)
		{
			args[i] = mParameters[i] != null ? mParameters[i].value : null;
		}
		mMethod.Invoke(mTarget, args);
		return true;
	}

	private bool Is(Callback call)
	{
		return mCallback != null && mCallback == call;
	}

	/// <summary>
	/// Runs every entry of the list in order; one-shot entries are removed after they run.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		EventDelegate[] copy = list.ToArray();
		for (int i = 0; i < copy.Length; i++)
		{
			EventDelegate del = copy[i];
			if (del == null)
			{
				continue;
			}
			del.Execute();
			if (del.oneShot)
			{
				list.Remove(del);
			}
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	/// <summary>
	/// Adds the callback unless the list already holds it; gives back the entry that holds it.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			return null;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null && list[i].Is(callback))
			{
				return list[i];
			}
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		Add(list, ev, ev != null && ev.oneShot);
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null)
		{
			return;
		}
		if (ev.mCallback != null)
		{
			Add(list, ev.mCallback, oneShot);
			return;
		}
		if (!list.Contains(ev))
		{
			ev.oneShot = oneShot;
			list.Add(ev);
		}
	}
}
