// Stand-in for NGUI's UITextList: a scrolling list of lines of text (a chat log).
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	public UIProgressBar scrollBar;

	// The most lines kept; the oldest go first.
	private const int paragraphHistory = 100;

	private List<string> mParagraphs = new List<string>();

	public void Add(string text)
	{
		mParagraphs.Add(text);
		while (mParagraphs.Count > paragraphHistory)
		{
			mParagraphs.RemoveAt(0);
		}
	}

	public void Clear()
	{
		mParagraphs.Clear();
	}
}
