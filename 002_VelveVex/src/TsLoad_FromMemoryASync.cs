/*
 * Coroutine loader that reads the whole bundle file into memory, creates the bundle asynchronously
 * and yields each frame until it is done. It then stores the main asset, and for TEXTURE_MASK
 * requests also the name + "_a" asset. It unloads the bundle, notifies TsLoaderManager under the
 * path key and removes the completion entry.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class TsLoad_FromMemoryASync : TsLoader.ILoad
{
	public override IEnumerator Load_ASync(TsLoadObject data)
	{
		string assetBundleExt = string.Empty;
		assetBundleExt = ".prefab_mobile_and.assetbundle";
		if (!base.Load(data))
		{
			UnityEngine.Debug.LogError($"어셋번들 파일이 존재하지 않습니다 FilePath : {AssetBundle_FilePath}");
			yield break;
		}
		using (FileStream fr = new FileStream(AssetBundle_FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			byte[] fileData = new byte[fr.Length];
			fr.Read(fileData, 0, (int)fr.Length);
			AssetBundleCreateRequest abr = AssetBundle.CreateFromMemory(fileData);
			while (!((AsyncOperation)abr).isDone)
			{
				yield return (object)true;
			}
			data.Obj = abr.assetBundle.mainAsset;
			if (data.Loaders[0].Request.objectType == TsLoadRequest.PostProcessType.TEXTURE_MASK)
			{
				data.ObjList.Add(abr.assetBundle.Load(data.Obj.name + "_a"));
			}
			abr.assetBundle.Unload(unloadAllLoadedObjects: false);
			// Example: "ui/btn.prefab_mobile_and.assetbundle" gives the key "ui/btn".
			string strKey = data.filePath.Replace(assetBundleExt, string.Empty);
			TsLoaderManager.Instance.Unit_LoadFunctionCall(strKey, strKey, data.Obj);
			TsLoaderManager.Instance.CompleteLoadFunctionRemove(strKey);
		}
	}
}
