// Stand-in for NGUI's UIBasicSprite: a widget that draws an image; keeps its fill settings.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360
	}

	protected FillDirection mFillDirection = FillDirection.Radial360;

	protected float mFillAmount = 1f;

	protected bool mInvert;

	public FillDirection fillDirection
	{
		get { return mFillDirection; }
		set { mFillDirection = value; }
	}

	/// <summary>
	/// The filled part, from 0 to 1.
	/// </summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	public bool invert
	{
		get { return mInvert; }
		set { mInvert = value; }
	}
}
