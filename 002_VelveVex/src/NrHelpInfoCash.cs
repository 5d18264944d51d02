using ValtaNix;

/// <summary>
/// One row of the cash item help table (ndt/help_info_cash.txt): the item's cash kind, its
/// portrait and two help images with their atlas, and the text keys ("Interface" group) of its
/// title, explanation, two help lines and tip, in that column order.
/// </summary>
public class NrHelpInfoCash : ISetRow
{
	public int Kind;
	public string AtlasName = string.Empty;
	public string SpritePort = string.Empty;
	public string LangIdTitle = string.Empty;
	public string LangIdExplain = string.Empty;
	public string SpriteHelpImage1 = string.Empty;
	public string LangIdHelp1 = string.Empty;
	public string SpriteHelpImage2 = string.Empty;
	public string LangIdHelp2 = string.Empty;
	public string LangIdTip = string.Empty;

	public void SetData(NDataReader.Row row)
	{
		int idx = 0;
		row.GetColumn(idx++, ref Kind);
		row.GetColumn(idx++, ref AtlasName);
		row.GetColumn(idx++, ref SpritePort);
		row.GetColumn(idx++, ref LangIdTitle);
		row.GetColumn(idx++, ref LangIdExplain);
		row.GetColumn(idx++, ref SpriteHelpImage1);
		row.GetColumn(idx++, ref LangIdHelp1);
		row.GetColumn(idx++, ref SpriteHelpImage2);
		row.GetColumn(idx++, ref LangIdHelp2);
		row.GetColumn(idx++, ref LangIdTip);
	}
}
