// Stand-in for NGUI's UILabel: a text widget; keeps its text and settings, draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	private string mText = string.Empty;

	private int mFontSize = 16;

	private int mMaxLineCount;

	private Color mEffectColor = Color.black;

	private UIFont mFont;

	public string text
	{
		get { return mText; }
		set { mText = value ?? string.Empty; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	/// <summary>
	/// The most lines shown; 0 for no limit.
	/// </summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public UIFont bitmapFont
	{
		get { return mFont; }
		set { mFont = value; }
	}
}
