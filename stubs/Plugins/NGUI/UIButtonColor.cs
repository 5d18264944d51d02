// Stand-in for NGUI's UIButtonColor: the colours a button takes in each state, and its state.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled
	}

	public Color hover = new Color(0.88f, 1f, 0.88f, 1f);

	public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);

	public Color disabledColor = Color.grey;

	protected Color mDefaultColor = Color.white;

	protected State mState = State.Normal;

	public Color defaultColor
	{
		get { return mDefaultColor; }
		set { mDefaultColor = value; }
	}

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	/// <summary>
	/// Puts the button in that state; instant skips the colour fade (there is none to draw).
	/// </summary>
	public virtual void SetState(State s, bool instant)
	{
		mState = s;
	}
}
