using System;

/// <summary>
/// The strings of the packets: fixed char arrays of their wire length, ended by the first '\0'.
/// </summary>
public static class TKString
{
	/// <summary>
	/// The text of a packet string: its chars up to the first '\0' (all of them when it has none).
	/// </summary>
	public static string NEWString(char[] chars)
	{
		if (chars == null)
			return string.Empty;

		int length = Array.IndexOf(chars, '\0');
		if (length < 0)
			length = chars.Length;

		return new string(chars, 0, length);
	}

	/// <summary>
	/// Copies a text into an existing packet string: as many chars as fit, the rest of the array
	/// set to '\0'. The array keeps its length. No text (null) copies as an empty one.
	/// </summary>
	public static void StringChar(string str, ref char[] chars)
	{
		str = str ?? string.Empty;
		int count = Math.Min(str.Length, chars.Length);
		str.CopyTo(0, chars, 0, count);
		Array.Clear(chars, count, chars.Length - count);
	}

	/// <summary>
	/// A new packet string holding the text: its chars, as long as the text.
	/// </summary>
	public static char[] StringChar(string str)
	{
		if (str == null)
			return new char[0];

		return str.ToCharArray();
	}
}
