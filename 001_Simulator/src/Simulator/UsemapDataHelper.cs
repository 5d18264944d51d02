namespace Simulator
{
	/// <summary>
	/// Reads a custom map from its text (the json the map table holds).
	/// </summary>
	public static class UsemapDataHelper
	{
		/// <summary>Gives null when the text is empty or is no map.</summary>
		public static void UseMapLoadInContext(string context, out UsemapData data)
		{
			data = null;
			if (string.IsNullOrEmpty(context))
			{
				return;
			}
			try
			{
				data = fastJSON.JSON.ToObject<UsemapData>(context);
			}
			catch (System.Exception e)
			{
				MPLOG.LogError("Usemap data can not be read: {0}", e.Message);
				data = null;
			}
		}
	}
}
