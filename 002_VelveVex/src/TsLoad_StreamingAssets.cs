/*
 * Builds the bundle path from fileDir, fileName and the "_mobile_and.assetbundle" suffix and
 * writes it back to data.filePath. It then reads the file, creates the bundle at once, keeps its
 * main asset, and for TEXTURE_MASK also the name + "_a" asset.
 */
using System.IO;
using UnityEngine;

public class TsLoad_StreamingAssets : TsLoader.ILoad
{
	public override bool Load(TsLoadObject data)
	{
		string empty = string.Empty;
		string text = $"{data.fileDir}/{data.fileName}";
		empty = "_mobile_and.assetbundle";
		// Example: dir "ui" and name "btn" give "ui/btn_mobile_and.assetbundle", which base.Load
		// looks up under the root.
		data.filePath = $"{text}{empty}";
		if (!base.Load(data))
		{
			UnityEngine.Debug.LogError($"어셋번들 파일이 존재하지 않습니다 : {AssetBundle_FilePath}");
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
