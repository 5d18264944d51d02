// Stand-in for NGUI's UIToggle: an on/off switch. A tap (the OnClick message) switches it; an
// active one of a group (a set of tabs, group other than 0) is switched off by a tap only when
// optionCanBeNone, and one turned on turns off the others of its group that are enabled. Each change
// runs onChange with UIToggle.current set to it, as does the start of one that startsActive.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public enum ToggleOptions
	{
		None,
		PlayEffect,
		_1
	}

	/// <summary>
	/// How the last change came about.
	/// </summary>
	public enum TOGGLE_RECENT_STATE
	{
		NONE,
		BE_TRUE_FROM_OTHER,
		BE_FALSE_FROM_TRUE
	}

	/// <summary>
	/// The toggle whose onChange is running.
	/// </summary>
	public static UIToggle current;

	/// <summary>
	/// The enabled toggles, where one turned on finds the others of its group.
	/// </summary>
	private static List<UIToggle> s_List = new List<UIToggle>();

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public bool startsActive;

	public bool optionCanBeNone;

	public int group;

	public bool instantTween;

	public ToggleOptions option = ToggleOptions.None;

	public TOGGLE_RECENT_STATE _RecentState = TOGGLE_RECENT_STATE.NONE;

	private bool mIsActive;

	private bool mSet;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value); }
	}

	private void OnEnable()
	{
		s_List.Add(this);
	}

	private void OnDisable()
	{
		s_List.Remove(this);
	}

	private void Start()
	{
		// A toggle that starts active, when the game has not set one, is set on at its start: its
		// change handlers run as for a tap.
		if (!mSet && startsActive)
		{
			Set(true);
		}
	}

	private void OnClick()
	{
		if (!enabled || (mIsActive && group != 0 && !optionCanBeNone))
		{
			return;
		}
		value = !mIsActive;
	}

	private void Set(bool state)
	{
		mSet = true;
		if (mIsActive == state)
		{
			return;
		}
		mIsActive = state;
		if (state && group != 0)
		{
			foreach (UIToggle other in s_List.ToArray())
			{
				if (other != this && other.group == group)
				{
					other.Set(false);
				}
			}
		}
		_RecentState = state ? TOGGLE_RECENT_STATE.BE_TRUE_FROM_OTHER : TOGGLE_RECENT_STATE.BE_FALSE_FROM_TRUE;
		UIToggle prev = current;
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
