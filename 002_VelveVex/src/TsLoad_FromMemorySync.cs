/*
 * Synchronously reads the bundle file into memory, creates it with CreateFromMemoryImmediate and
 * stores its main asset, plus the name + "_a" asset for TEXTURE_MASK requests. It then unloads the
 * bundle but keeps those objects. A missing file or any exception logs an error and returns false.
 */
using System.IO;
using UnityEngine;

public class TsLoad_FromMemorySync : TsLoader.ILoad
{
	public override bool Load(TsLoadObject data)
	{
		if (!base.Load(data))
		{
			UnityEngine.Debug.LogError($"Bundle Load Failed !! [[ FileDir : {AssetBundle_FilePath} ]]");
			return false;
		}
		AssetBundle assetBundle = null;
		try
		{
			using (FileStream fileStream = new FileStream(AssetBundle_FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				byte[] buffer = new byte[fileStream.Length];
				fileStream.Read(buffer, 0, (int)fileStream.Length);
				assetBundle = AssetBundle.CreateFromMemoryImmediate(buffer);
				data.Obj = assetBundle.mainAsset;
				if (data.Loaders[0].Request.objectType == TsLoadRequest.PostProcessType.TEXTURE_MASK)
				{
					data.ObjList.Add(assetBundle.Load(data.Obj.name + "_a"));
				}
				assetBundle.Unload(unloadAllLoadedObjects: false);
				return true;
			}
		}
		catch
		{
			UnityEngine.Debug.LogError(" AssetBundle Load Failed!!! FilePath : " + AssetBundle_FilePath);
			return false;
		}
	}
}
