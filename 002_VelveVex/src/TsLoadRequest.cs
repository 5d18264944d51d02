/*
 * Describes one asset load: which loader to use, which post-process step to run, an extra string
 * for that step and the normalised file path. Setting FilePath strips Application.dataPath,
 * records a lower-cased file name and the directory, and for every load type but Resources appends
 * the bundle suffix. Load and GetLoader hand the request to TsLoader.Create.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class TsLoadRequest
{
	public enum PostProcessType
	{
		NONE = 0,
		NGUI_SPRITE = 1,
		NGUI_AUDIO = 2,
		NGUI_FONT = 3,
		NGUI_MATERIAL = 4,
		NGUI_TEXTURE = 5,
		TEXTURE = 6,
		TEXTURE_MASK = 7,
		MATERIAL = 8,
		AUDIO = 9,
		MESH = 10,
		OTHER_RESOURCE = 11,
		COUNT = 12
	}

	public enum LoadType
	{
		None,
		Resources,
		CreateFromFile,
		AssetBundleLoad_Sync,
		AssetBundleLoad_ASync,
		AssetBundleLoad_Pack
	}

	public PostProcessType objectType;

	public LoadType eLoadType;

	public string extraString;

	[SerializeField]
	private string _filePath = string.Empty;

	[SerializeField]
	private string _fileName = string.Empty;

	[SerializeField]
	private string _fileDir = string.Empty;

	/// <summary>
	/// Default load type for the parameterless constructor, and for the four-argument one when it
	/// is given None.
	/// </summary>
	public static LoadType GlobalType = LoadType.None;

	public string FilePath
	{
		get
		{
			return _filePath;
		}
		set
		{
			string text = value;
			if (text.Contains(Application.dataPath))
			{
				text = text.Replace(Application.dataPath, string.Empty);
			}
			_filePath = text;
			_fileName = System.IO.Path.GetFileName(text).ToLower();
			// eLoadType must be set before FilePath because it decides whether the suffix is
			// added; the constructors assign it first.
			if (eLoadType != LoadType.Resources)
			{
				__AddExtension();
			}
			_fileDir = System.IO.Path.GetDirectoryName(text);
		}
	}

	public string FileName
	{
		get
		{
			return _fileName;
		}
	}

	/// <summary>
	/// Derived from _filePath, so for bundles it keeps the original case and the suffix part, e.g.
	/// "ui/Icon_mobile_and.assetbundle" gives "Icon_mobile_and".
	/// </summary>
	public string FileNameWithoutExtension
	{
		get
		{
			return System.IO.Path.GetFileNameWithoutExtension(_filePath);
		}
	}

	public string FileDir
	{
		get
		{
			return _fileDir;
		}
	}

	public TsLoadRequest()
	{
		eLoadType = GlobalType;
	}

	public TsLoadRequest(LoadType eType)
	{
		eLoadType = eType;
	}

	public TsLoadRequest(LoadType eType, string filePath)
	{
		eLoadType = eType;
		FilePath = filePath;
	}

	public TsLoadRequest(string filePath, string exString, PostProcessType ObjType, LoadType loadType = LoadType.None)
	{
		extraString = exString;
		objectType = ObjType;
		if (loadType == LoadType.None)
		{
			loadType = GlobalType;
		}
		eLoadType = loadType;
		FilePath = filePath;
	}

	public TsLoader Load()
	{
		TsLoader tsLoader = TsLoader.Create(this);
		tsLoader.Load();
		return tsLoader;
	}

	public TsLoader GetLoader()
	{
		TsLoader result = TsLoader.Create(this);
		return result;
	}

	private void __AddExtension()
	{
		// Example: "ui/icon" becomes "ui/icon_mobile_and.assetbundle"; a path that already
		// contains a part does not get it again, and _fileName, taken earlier, stays "icon".
		if (!_fileName.Contains("_mobile_and"))
		{
			_filePath += "_mobile_and";
		}
		if (!_filePath.Contains(".assetbundle"))
		{
			_filePath += ".assetbundle";
		}
	}
}
