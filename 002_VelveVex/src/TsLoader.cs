/*
 * Runs one TsLoadRequest. Load first asks TsLoaderManager for an object already loaded for the
 * request and reuses it; otherwise __firstLoad picks an ILoad subclass from the load type. The new
 * TsLoadObject is registered with the manager except for Resources loads. Synchronous loaders fill
 * it at once, while the ASync and Pack loaders run as coroutines started through the manager.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class TsLoader
{
	/// <summary>
	/// Its Load only checks that the file exists and records AssetBundle_FilePath, so subclasses
	/// call base.Load first and read that field afterwards.
	/// </summary>
	public class ILoad
	{
		protected string AssetBundle_FilePath = string.Empty;

		protected string m_strStreamingRoot = string.Empty;

		public virtual bool Load(TsLoadObject data)
		{
			m_strStreamingRoot = Application.dataPath;
			if (!FileExistsCheck(data))
			{
				return false;
			}
			return true;
		}

		public virtual IEnumerator Load_ASync(TsLoadObject data)
		{
			yield return null;
		}

		private bool FileExistsCheck(TsLoadObject data)
		{
			string text = data.filePath.Replace("\\", "/");
			string dataFilePath = GetDataFilePath(text);
			bool result = true;
			if (!System.IO.File.Exists(dataFilePath))
			{
				result = false;
			}
			AssetBundle_FilePath = dataFilePath;
			return result;
		}
	}

	public delegate void LoadCompletedEventHandler(TsLoader loader);

	private static string EditorLoadPath;

	public TsLoadObject LoadObject;

	private ILoad LoadMethod;

	/// <summary>
	/// The setter does not change what the getter returns; it sets EditorLoadPath, the default root
	/// for GetDataFilePath.
	/// </summary>
	public static string localRoot
	{
		get
		{
			return Application.persistentDataPath;
		}
		set
		{
			EditorLoadPath = value;
		}
	}

	public bool IsCompleted
	{
		get;
		set;
	}

	public bool IsLoaded
	{
		get;
		set;
	}

	public bool IsSync
	{
		get;
		set;
	}

	public TsLoadRequest Request
	{
		get;
		set;
	}

	public event LoadCompletedEventHandler LoadCompleted;

	private TsLoader(TsLoadRequest request)
	{
		IsSync = true;
		IsCompleted = false;
		IsLoaded = false;
		Request = request;
	}

	public static TsLoader Create(TsLoadRequest request)
	{
		TsLoader tsLoader = null;
		if (tsLoader == null)
		{
			tsLoader = new TsLoader(request);
		}
		else
		{
			tsLoader.Request = request;
		}
		return tsLoader;
	}

	/// <summary>
	/// Joins the root, which defaults to EditorLoadPath when strRoot is empty, to the path returned
	/// by the Language singleton's check, e.g. root "/data" gives "/data/&lt;checked path&gt;".
	/// </summary>
	public static string GetDataFilePath(string filePath, bool useFileNameMD5 = false, string strRoot = "")
	{
		string text = string.Empty;
		if (string.IsNullOrEmpty(strRoot))
		{
			strRoot = EditorLoadPath;
		}
		filePath = NrTSingleton<Language>.Instance.GetLanguageFolderVaildCheck(filePath);
		return text = $"{strRoot}/{filePath}";
	}

	public bool Load()
	{
		IsCompleted = false;
		IsLoaded = false;
		LoadObject = TsLoaderManager.Instance.FindLoadObject(Request);
		if (LoadObject == null)
		{
			IsLoaded = __firstLoad();
		}
		else
		{
			IsLoaded = true;
		}
		return IsLoaded;
	}

	public bool DoPostProcess(GameObject target)
	{
		return TsLoadPostProcess.DoPostProcess(target, this);
	}

	public bool __firstLoad()
	{
		bool result = false;
		// None is handled the same way as Resources.
		if (Request.eLoadType == TsLoadRequest.LoadType.Resources || Request.eLoadType == TsLoadRequest.LoadType.None)
		{
			LoadMethod = new TsLoad_Resources();
			IsSync = true;
		}
		else if (Request.eLoadType == TsLoadRequest.LoadType.CreateFromFile)
		{
			LoadMethod = new TsLoad_CreateFromFile();
			IsSync = true;
		}
		else if (Request.eLoadType == TsLoadRequest.LoadType.AssetBundleLoad_Sync)
		{
			LoadMethod = new TsLoad_FromMemorySync();
			IsSync = true;
		}
		else if (Request.eLoadType == TsLoadRequest.LoadType.AssetBundleLoad_ASync)
		{
			LoadMethod = new TsLoad_FromMemoryASync();
			IsSync = true;
		}
		else if (Request.eLoadType == TsLoadRequest.LoadType.AssetBundleLoad_Pack)
		{
			LoadMethod = new TsLoad_FromMemoryASync_Pack();
			IsSync = true;
		}
		if (LoadMethod != null)
		{
			LoadObject = new TsLoadObject(this);
			// Resources loads are not registered with the manager here.
			if (Request.eLoadType != TsLoadRequest.LoadType.Resources)
			{
				TsLoaderManager.Instance.NewLoadObject(LoadObject);
			}
			// For the coroutine loaders the result is true as soon as the coroutine starts, before
			// the asset exists.
			if (Request.eLoadType == TsLoadRequest.LoadType.AssetBundleLoad_Pack || Request.eLoadType == TsLoadRequest.LoadType.AssetBundleLoad_ASync)
			{
				result = true;
				TsLoaderManager.Instance.StartLoadASync(LoadMethod.Load_ASync, LoadObject);
			}
			else
			{
				result = LoadMethod.Load(LoadObject);
			}
		}
		return result;
	}

	/// <summary>
	/// Fires LoadCompleted once; IsCompleted blocks repeats until Load resets it.
	/// </summary>
	public void OnLoadCompleted()
	{
		if (!IsCompleted)
		{
			this.LoadCompleted(this);
			IsCompleted = true;
		}
	}

	private bool FileExistsCheck(string strFilePath)
	{
		string strPath = strFilePath.Replace("\\", "/");
		string dataFilePath = GetDataFilePath(strPath);
		bool result = true;
		if (!System.IO.File.Exists(dataFilePath))
		{
			result = false;
		}
		return result;
	}
}
