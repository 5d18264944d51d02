/*
 * Sends formatted text to an optional callback and falls back to the console when none is set.
 * Write and WriteLine each check their own callback.
 */
namespace ValtaNix.FTP
{
	public static class Output
	{
		public delegate void Callback( string str );
		public static Callback WriteLineCallback;
		public static Callback WriteCallback = null;
		public static void WriteLine( object obj )
		{
			// Passing the text as an argument to "{0}" keeps braces inside it from being read as
			// format items.
			WriteLine( "{0}", obj.ToString() );
		}
		public static void Write( string format, params object[] objs )
		{
			string str = string.Format( format, objs );
			if( WriteCallback != null )
			{
				WriteCallback( str );
			}
			else
			{
				System.Console.Write( str );
			}
		}
		public static void WriteLine( string format, params object[] objs )
		{
			string str = string.Format( format, objs );
			if( WriteLineCallback != null ) 
			{
				WriteLineCallback( str );
			}
			else
			{
				System.Console.WriteLine( str );
			}
		}
	}
}
