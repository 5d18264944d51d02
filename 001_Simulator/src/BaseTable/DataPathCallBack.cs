namespace BaseTable
{
	/// <summary>
	/// Gives the full path of a data file (the form of TsLoader.GetDataFilePath), so a table can
	/// load more files later on.
	/// </summary>
	public delegate string DataPathCallBack(string filePath, bool useFileNameMD5, string strRoot);
}
