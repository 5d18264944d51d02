using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Exports a memory profile: every loaded object grouped by type, with the count and the runtime
/// size of each type, largest first, and the total. The file goes to the persistent data folder
/// as MemoryProfile_yyyyMMdd_HHmmss.txt.
/// </summary>
public class CreateFileOfMemory
{
	public static string MakeFile()
	{
		Object[] objects = Resources.FindObjectsOfTypeAll(typeof(Object));

		Dictionary<string, long> sizeByType = new Dictionary<string, long>();
		Dictionary<string, int> countByType = new Dictionary<string, int>();
		long totalBytes = 0;
		for (int i = 0; i < objects.Length; i++)
		{
			if (objects[i] == null)
				continue;

			string typeName = objects[i].GetType().Name;
			long size = Profiler.GetRuntimeMemorySize(objects[i]);
			long oldSize;
			sizeByType.TryGetValue(typeName, out oldSize);
			sizeByType[typeName] = oldSize + size;
			int oldCount;
			countByType.TryGetValue(typeName, out oldCount);
			countByType[typeName] = oldCount + 1;
			totalBytes += size;
		}

		List<string> typeNames = new List<string>(sizeByType.Keys);
		typeNames.Sort((a, b) => sizeByType[b].CompareTo(sizeByType[a]));

		StringBuilder sb = new StringBuilder();
		sb.AppendLine("Type\tCount\tBytes");
		foreach (string typeName in typeNames)
		{
			sb.AppendFormat("{0}\t{1}\t{2}", typeName, countByType[typeName], sizeByType[typeName]);
			sb.AppendLine();
		}
		sb.AppendFormat("Total\t{0}\t{1}", objects.Length, totalBytes);
		sb.AppendLine();

		Directory.CreateDirectory(Application.persistentDataPath);
		string path = Path.Combine(Application.persistentDataPath, string.Format("MemoryProfile_{0:yyyyMMdd_HHmmss}.txt", System.DateTime.Now));
		File.WriteAllText(path, sb.ToString());
		return path;
	}
}
