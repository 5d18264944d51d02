namespace ValtaNix
{
	/// <summary>
	/// Fills the named parameters of a text: the text, then name and value in pairs, as
	/// CTextParser.ReplaceParam does.
	/// </summary>
	public static class NTextParamBuilder
	{
		public static void ReplaceParam(ref string result, params object[] args)
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref result, args);
		}
	}
}
