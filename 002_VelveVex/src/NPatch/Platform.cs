namespace NPatch
{
	/// <summary>
	/// The platform a file of the patch list is for.
	/// </summary>
	public class Platform
	{
		public enum Type
		{
			All,
			Android,
			IOS,
		}

		/// <summary>
		/// The type a patch list names ("android", "ios"; anything else is for all).
		/// </summary>
		public static Type Parse( string strName )
		{
			switch ( ( strName ?? string.Empty ).Trim().ToLower() )
			{
				case "android": return Type.Android;
				case "ios": return Type.IOS;
			}
			return Type.All;
		}
	}
}
