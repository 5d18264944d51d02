/*
 * Synchronously opens the bundle file with CreateFromFile, stores its main asset in the load
 * object, then unloads the bundle but keeps the loaded objects and frees unused assets.
 */
using UnityEngine;

public class TsLoad_CreateFromFile : TsLoader.ILoad
{
	public override bool Load(TsLoadObject data)
	{
		if (!base.Load(data))
		{
			UnityEngine.Debug.LogError($"어셋번들 파일이 존재하지 않습니다 FilePath : {AssetBundle_FilePath}");
			return false;
		}
		AssetBundle assetBundle = AssetBundle.CreateFromFile(AssetBundle_FilePath);
		if (null == assetBundle)
		{
			UnityEngine.Debug.Log("Assetbundle is null");
		}
		else if (assetBundle.mainAsset != null)
		{
			data.Obj = assetBundle.mainAsset;
			assetBundle.Unload(unloadAllLoadedObjects: false);
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
		return true;
	}
}
