/*
 * Loads fileDir plus the extension-less file name from Resources, cut at the first dot, and keeps
 * the result only when its lower-cased name equals that file name.
 */
using System.IO;
using UnityEngine;

public class TsLoad_Resources : TsLoader.ILoad
{
	public override bool Load(TsLoadObject data)
	{
		string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(data.fileName);
		string text = string.Format("{0}/{1}", data.fileDir, fileNameWithoutExtension);
		UnityEngine.Object @object = Resources.Load(text.Split('.')[0], typeof(UnityEngine.Object));
		if (null == @object)
		{
			UnityEngine.Debug.LogError(string.Format("리소스 파일이 없습니다---{0}", text));
		}
		else
		{
			string text2 = @object.name.ToLower();
			if (text2 == fileNameWithoutExtension)
			{
				data.Obj = @object;
			}
		}
		return true;
	}
}
