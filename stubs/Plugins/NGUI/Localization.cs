// Stand-in for NGUI's Localization: the languages of the "Localization" text asset (its first
// line: KEY,Language1,Language2,...) and the one chosen, kept in PlayerPrefs under "Language".
using UnityEngine;

public static class Localization
{
	private static string[] mLanguages;

	private static bool mLoaded;

	/// <summary>
	/// The languages the asset lists; null when there is no such asset.
	/// </summary>
	public static string[] knownLanguages
	{
		get
		{
			if (!mLoaded)
			{
				mLoaded = true;
				TextAsset asset = Resources.Load("Localization") as TextAsset;
				string text = asset != null ? asset.text : null;
				if (!string.IsNullOrEmpty(text))
				{
					string header = text.Split('\n')[0].Trim();
					string[] cols = header.Split(',');
					if (cols.Length > 1)
					{
						mLanguages = new string[cols.Length - 1];
						for (int i = 1; i < cols.Length; i++)
						{
							mLanguages[i - 1] = cols[i].Trim();
						}
					}
				}
			}
			return mLanguages;
		}
	}

	public static string language
	{
		get
		{
			string[] langs = knownLanguages;
			return PlayerPrefs.GetString("Language", langs != null && langs.Length > 0 ? langs[0] : "English");
		}
		set
		{
			PlayerPrefs.SetString("Language", value);
		}
	}
}
