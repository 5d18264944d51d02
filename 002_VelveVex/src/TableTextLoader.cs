/*
 * Loads localized text groups through NTextManager. LoadTextList reads the text group list file
 * under its "[TextFiles]" section. LoadFromResource registers a group, loads it from resources and
 * logs an error on failure. Load_LoadingFirstText uses it for the first-loading text in the
 * language folder.
 */
using UnityEngine;
using ValtaNix;

public static class TableTextLoader
{
	public static void LoadTextList(bool bUsemd5)
	{
		NTextManager.Instance.LoadFromGroupList(TsLoader.GetDataFilePath("ndt/text/TextGroupList.txt", false, string.Empty), bUsemd5, "[TextFiles]");
	}

	public static void Load_LoadingFirstText()
	{
		string filePath = string.Format("{0}ndt/text/", NrTSingleton<Language>.Instance.GetAPKLanguageFolder());
		LoadFromResource("FirstLoading", "TEXT_FIRSTLOADING", filePath);
	}

	public static void LoadFromResource(string groupKey, string fileName, string filePath)
	{
		NTextManager.Instance.RegistTextGroup(groupKey, false);
		bool bLoad = NTextManager.Instance.LoadTextGroupFromResource(groupKey, fileName, filePath, false);
		if (bLoad != true)
		{
			Debug.LogError(string.Format("{0}_{1}_{2} LoadTextGroupFromResource Load Fail", groupKey, fileName, filePath));
		}
	}
}
