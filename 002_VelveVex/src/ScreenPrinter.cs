using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prints a message on screen for a while, over the game: Print writes it to the console and
/// keeps the last MAX_LINES messages, each drawn for SHOW_TIME seconds.
/// </summary>
public class ScreenPrinter : MonoBehaviour
{
	public const int MAX_LINES = 20;
	public const float SHOW_TIME = 10f;

	private static ScreenPrinter Inst = null;

	private class Line
	{
		public string text;
		public float endTime;
	}

	private List<Line> m_kLines = new List<Line>();

	private static ScreenPrinter Instance
	{
		get
		{
			if (Inst == null)
			{
				GameObject go = new GameObject("ScreenPrinter");
				Inst = go.AddComponent<ScreenPrinter>();
				DontDestroyOnLoad(go);
			}
			return Inst;
		}
	}

	public static void Print(string msg)
	{
		Debug.Log("[ScreenPrinter] " + msg);

		ScreenPrinter printer = Instance;
		Line line = new Line();
		line.text = msg;
		line.endTime = Time.realtimeSinceStartup + SHOW_TIME;
		printer.m_kLines.Add(line);
		if (printer.m_kLines.Count > MAX_LINES)
		{
			printer.m_kLines.RemoveAt(0);
		}
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		m_kLines.RemoveAll(line => line.endTime <= now);
	}

	void OnGUI()
	{
		for (int i = 0; i < m_kLines.Count; ++i)
		{
			GUI.Label(new Rect(10f, 200f + i * 20f, 800f, 20f), m_kLines[i].text);
		}
	}

	void OnDestroy()
	{
		if (Inst == this)
		{
			Inst = null;
		}
	}
}
