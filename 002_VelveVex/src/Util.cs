using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace NPatch
{
	/// <summary>
	/// Patch helpers: whether this is the first patch of the device, the service addresses the
	/// patch server publishes (urlinfo.txt), and whether this client version is an App Store
	/// build (ipamode.txt). The server files hold "name value" lines ('#' starts a comment).
	/// </summary>
	public static class Util
	{
		public enum IPAMode
		{
			Standard,
			RealIPA,
			ReviewIPA,
		}

		public const string URL_INFO_FILE = "urlinfo.txt";
		public const string IPA_MODE_FILE = "ipamode.txt";

		static readonly HttpClient s_kHttp = new HttpClient() { Timeout = TimeSpan.FromSeconds( 10 ) };

		/// <summary>
		/// True while the device holds no patched data yet (no "ndt" folder under the local root):
		/// the first patch downloads everything and shows its own loading screen.
		/// </summary>
		public static bool IsFirstPatch( string localRoot, string httpRoot )
		{
			return !Directory.Exists( Path.Combine( localRoot, "ndt" ) );
		}

		/// <summary>
		/// Reads the portrait, replay and web addresses from {url}/urlinfo.txt ("PortraitURL",
		/// "RePlayURL", "WebURL"); an address the file does not give, or a file that cannot be
		/// read, leaves the value as it was.
		/// </summary>
		public static void LoadURLInfo( string url, ref string portraitURL, ref string replayURL, ref string webURL )
		{
			Dictionary<string, string> kValues = Fetch( url.TrimEnd( '/' ) + "/" + URL_INFO_FILE );
			if ( kValues == null )
				return;

			string strValue;
			if ( kValues.TryGetValue( "PortraitURL", out strValue ) )
				portraitURL = strValue;
			if ( kValues.TryGetValue( "RePlayURL", out strValue ) )
				replayURL = strValue;
			if ( kValues.TryGetValue( "WebURL", out strValue ) )
				webURL = strValue;
		}

		/// <summary>
		/// The mode {url}/ipamode.txt gives this bundle version; Standard when the version is not
		/// listed or the file cannot be read.
		/// </summary>
		public static IPAMode CheckIPAMode( string url, string bundleVersion )
		{
			Dictionary<string, string> kValues = Fetch( url.TrimEnd( '/' ) + "/" + IPA_MODE_FILE );
			string strMode;
			IPAMode eMode = IPAMode.Standard;
			if ( kValues != null && kValues.TryGetValue( bundleVersion, out strMode ) )
			{
				if ( !Enum.TryParse( strMode, out eMode ) )
					eMode = IPAMode.Standard;
			}
			return eMode;
		}

		/// <summary>
		/// Reads "name value" lines; null when the file cannot be had.
		/// </summary>
		static Dictionary<string, string> Fetch( string url )
		{
			string strText = null;
			try
			{
				strText = s_kHttp.GetStringAsync( url ).GetAwaiter().GetResult();
			}
			catch ( Exception e )
			{
				NDebug.LogWarning( "NPatch.Util : {0} could not be read ({1})", url, e.Message );
				return null;
			}

			Dictionary<string, string> kValues = new Dictionary<string, string>();
			foreach ( string strRaw in strText.Split( '\n' ) )
			{
				string strLine = strRaw.Trim();
				if ( strLine.Length == 0 || strLine.StartsWith( "#" ) )
					continue;

				int iSpace = strLine.IndexOfAny( new char[] { ' ', '\t' } );
				if ( iSpace <= 0 )
					continue;

				kValues[strLine.Substring( 0, iSpace )] = strLine.Substring( iSpace + 1 ).Trim();
			}
			return kValues;
		}
	}
}
