using System;
using System.Text;

/// <summary>
/// Fills the named parameters of the game's texts: "{param}", "{param1}", "{username}" ...
/// </summary>
public class CTextParser : NrTSingleton<CTextParser>
{
	// The NGUI colour code of plain text, which a coloured part of a text returns to.
	private const string BASE_COLOR = "[ffffff]";

	private CTextParser()
	{
	}

	/// <summary>
	/// args[0] is the text, then name and value in pairs: result is the text with each "{name}"
	/// replaced by its value. A name the text lacks changes nothing; a value without a name is
	/// left unused.
	/// </summary>
	public void ReplaceParam(ref string result, params object[] args)
	{
		if (args == null || args.Length == 0)
		{
			result = string.Empty;
			return;
		}

		StringBuilder sb = new StringBuilder(Convert.ToString(args[0]));
		for (int i = 1; i + 1 < args.Length; i += 2)
		{
			string name = Convert.ToString(args[i]);
			string value = Convert.ToString(args[i + 1]);
			sb.Replace("{" + name + "}", value);
		}

		result = sb.ToString();
	}

	/// <summary>
	/// The NGUI colour code of plain text.
	/// </summary>
	public string GetBaseColor()
	{
		return BASE_COLOR;
	}
}
