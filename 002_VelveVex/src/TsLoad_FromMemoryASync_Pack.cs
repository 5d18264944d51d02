/*
 * Loads a pack bundle whose contents are listed in a companion "<bundle>.txt" table, with asset
 * names from its "Table" section and type names from its "Type" section, paired by order. After
 * the bundle is created from memory, a persistent root GameObject becomes the load object. Each
 * frame MainLoading takes up to ten assets, makes inactive copies under the root and reports each
 * one to TsLoaderManager. When the list is empty, the bundle is unloaded, the stream is disposed
 * and the pack callbacks fire under the file name without the suffix.
 */
using ValtaNix;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public class TsLoad_FromMemoryASync_Pack : TsLoader.ILoad
{
	public const int iRequestCnt = 10;

	private GameObject PackRoot;

	private AssetBundle RootAssetBundle;

	private string assetBundleExt;

	private TsLoadObject LoadData;

	private List<string> PackList = new List<string>();

	private List<string> PackListType = new List<string>();

	/// <summary>
	/// Each slot is filled by LoadASyncRequest and cleared right after its PostProcess, so every
	/// slot is empty again when MainLoading ends.
	/// </summary>
	private UnityEngine.Object[] LoadRequestList = new UnityEngine.Object[10];

	private FileStream fr;

	private int iMaxLoadCnt;

	private string strKeyName;

	public override IEnumerator Load_ASync(TsLoadObject data)
	{
		assetBundleExt = "_mobile_and.assetbundle";
		LoadData = data;
		if (!base.Load(LoadData))
		{
			UnityEngine.Debug.LogError($"어셋번들 파일이 존재하지 않습니다 FilePath : {AssetBundle_FilePath}");
			yield break;
		}
		strKeyName = LoadData.fileName.Replace(assetBundleExt, string.Empty);
		LoadNDT($"{AssetBundle_FilePath}.txt");
		// The table's row count is registered as the expected number of unit loads before any
		// asset is loaded.
		TsLoaderManager.Instance.AddMaxLoadCnt(strKeyName, iMaxLoadCnt);
		fr = new FileStream(AssetBundle_FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
		byte[] fileData = new byte[fr.Length];
		fr.Read(fileData, 0, (int)fr.Length);
		AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(fileData);
		while (!((AsyncOperation)request).isDone)
		{
			yield return (object)true;
		}
		RootAssetBundle = request.assetBundle;
		PackRoot = new GameObject(LoadData.filePath);
		LoadData.Obj = PackRoot;
		UnityEngine.Object.DontDestroyOnLoad(PackRoot);
		// The root object keeps the full path as its name; only fileName is rewritten to the path
		// without the suffix.
		LoadData.fileName = LoadData.filePath.Replace(assetBundleExt, string.Empty);
		while (PackList.Count != 0)
		{
			MainLoading();
			yield return (object)true;
		}
		yield return (object)true;
		CompletePackLoad();
	}

	private void CompletePackLoad()
	{
		RootAssetBundle.Unload(unloadAllLoadedObjects: false);
		((Stream)fr).Dispose();
		TsLoaderManager.Instance.Pack_LoadFunctionCall(strKeyName, LoadData.Obj as GameObject);
		TsLoaderManager.Instance.CompleteLoadFunctionRemove(strKeyName);
	}

	private void MainLoading()
	{
		for (int i = 0; i < LoadRequestList.Length; i++)
		{
			LoadASyncRequest(i);
			if (!(LoadRequestList[i] == null))
			{
				PostProcess(LoadRequestList[i]);
				LoadRequestList[i] = null;
			}
		}
	}

	private void LoadASyncRequest(int abrIdx)
	{
		if (LoadRequestList[abrIdx] != null || PackList.Count == 0)
		{
			return;
		}
		// Type names must be full names of types in the assembly that defines GameObject, for
		// example "UnityEngine.AudioClip".
		Type type = Assembly.GetAssembly(typeof(GameObject)).GetType(PackListType[0]);
		LoadRequestList[abrIdx] = RootAssetBundle.Load(PackList[0], type);
		if (LoadRequestList[abrIdx] == null)
		{
			UnityEngine.Debug.LogError($"번들 내용과 데이터의 타입이 일치 하지 않습니다. NAME : {PackList[0]} TYPE : {type}");
		}
		// Both lists drop their head together so names and types stay paired by index, even when
		// the load returned null.
		PackList.Remove(PackList[0]);
		PackListType.RemoveAt(0);
	}

	private void PostProcess(UnityEngine.Object obj)
	{
		// Prefabs get an inactive instance under PackRoot with shaders re-resolved by name, and
		// clips get an inactive holder with an AudioSource; in both cases the raw asset is
		// registered under its name plus ".prefab" or ".wav".
		TsLoadObject tsLoadObject = null;
		GameObject gameObject = null;
		if (obj is GameObject)
		{
			gameObject = (UnityEngine.Object.Instantiate(obj) as GameObject);
			gameObject.transform.parent = PackRoot.transform;
			gameObject.name = obj.name;
			Renderer[] componentsInChildren = gameObject.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				for (int j = 0; j < componentsInChildren[i].sharedMaterials.Length; j++)
				{
					if (null != componentsInChildren[i].sharedMaterials[j])
					{
						componentsInChildren[i].sharedMaterials[j].shader = Shader.Find(componentsInChildren[i].sharedMaterials[j].shader.name);
					}
				}
			}
			gameObject.SetActive(false);
			tsLoadObject = new TsLoadObject($"{obj.name}.prefab", null, null);
		}
		else if (obj is AudioClip)
		{
			AudioClip audioClip = obj as AudioClip;
			gameObject = new GameObject(audioClip.name);
			AudioSource audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.clip = audioClip;
			gameObject.transform.parent = PackRoot.transform;
			gameObject.SetActive(false);
			tsLoadObject = new TsLoadObject($"{obj.name}.wav", null, null);
		}
		else
		{
			UnityEngine.Debug.LogError($"{obj}  의 오브젝트 타입을 확인해 주세요 !!");
		}
		if (tsLoadObject != null)
		{
			tsLoadObject.Obj = obj;
			TsLoaderManager.Instance.NewLoadObject(tsLoadObject);
		}
		// Runs for every asset, passing a null GameObject for types that only logged an error.
		TsLoaderManager.Instance.Unit_LoadFunctionCall(strKeyName, obj.name, gameObject);
	}

	private void LoadNDT(string NDTPath)
	{
		NDataReader nDataReader = new NDataReader();
		if (!nDataReader.Load(NDTPath))
		{
			UnityEngine.Debug.LogError($"팩 리스트를 읽지 못했어요 : {NDTPath}");
			return;
		}
		NDataSection nDataSection = nDataReader["Table"];
		// If the table fails to load, this count stays 0 and both lists stay empty, so Load_ASync
		// skips the loading loop and completes at once.
		iMaxLoadCnt = nDataSection.DataCount;
		foreach (NDataReader.Row item in nDataSection)
		{
			PackList.Add(item.ToDataString());
		}
		NDataSection nDataSection2 = nDataReader["Type"];
		foreach (NDataReader.Row item2 in nDataSection2)
		{
			PackListType.Add(item2.ToDataString());
		}
	}
}
