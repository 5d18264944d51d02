// Stand-in for NGUI's UIProgressBar: a value from 0 to 1 that runs onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	/// <summary>
	/// The bar whose onChange is running.
	/// </summary>
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue != v)
			{
				mValue = v;
				Notify();
			}
		}
	}

	/// <summary>
	/// Brings the drawn bar up to the value at once; nothing is drawn here.
	/// </summary>
	public void ForceUpdate()
	{
	}

	protected void Notify()
	{
		UIProgressBar prev = current;
		current = this;
		try
		{
			EventDelegate.Execute(onChange);
		}
		finally
		{
			current = prev;
		}
	}
}
