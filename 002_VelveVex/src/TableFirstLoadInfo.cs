using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// The texts shown while the first data loads, read from the engine's resources before the data
/// tables are there. The text is an NDT text whose [Table] rows are: kind, text.
/// </summary>
public class TableFirstLoadInfo : NrTSingleton<TableFirstLoadInfo>
{
	private Dictionary<int, string> m_kTexts = new Dictionary<int, string>();

	private TableFirstLoadInfo()
	{
	}

	/// <summary>
	/// Adds the rows of the resource text; a missing text or section adds nothing. A later row of
	/// a kind replaces the earlier one.
	/// </summary>
	public void LoadTXT(string filepath)
	{
		NDataReader dr = new NDataReader();
		if (!dr.LoadFrom(NTextManager.Instance.LoadTextResources(filepath)) || !dr.BeginSection("[Table]"))
			return;

		foreach (NDataReader.Row row in dr)
		{
			int kind;
			string text;
			row.GetColumn(0, out kind);
			row.GetColumn(1, out text);
			m_kTexts[kind] = text;
		}
	}
}
