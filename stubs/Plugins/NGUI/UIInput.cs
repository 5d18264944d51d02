// Stand-in for NGUI's UIInput: a text field. Setting value shows it in the label and runs
// onChange; Submit (what the return key does) runs onSubmit; UIInput.current is set during both.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum OnReturnKey
	{
		Default,
		Submit,
		NewLine
	}

	/// <summary>
	/// The field whose onChange or onSubmit is running.
	/// </summary>
	public static UIInput current;

	public UILabel label;

	public OnReturnKey onReturnKey = OnReturnKey.Default;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	public List<EventDelegate> onChange = new List<EventDelegate>();

	private string mValue = string.Empty;

	private string mDefaultText = string.Empty;

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? string.Empty;
			if (mValue == v)
			{
				return;
			}
			mValue = v;
			UpdateLabel();
			Run(onChange);
		}
	}

	/// <summary>
	/// The text the label shows while the field is empty.
	/// </summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? string.Empty;
			UpdateLabel();
		}
	}

	/// <summary>
	/// True while the field has the keyboard focus; nobody types here.
	/// </summary>
	public bool isSelected
	{
		get { return false; }
	}

	public void Submit()
	{
		Run(onSubmit);
	}

	private void UpdateLabel()
	{
		if (label != null)
		{
			label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
		}
	}

	private void Run(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = prev;
		}
	}
}
