using System.Collections.Generic;
using System.IO;

namespace NPatch
{
	/// <summary>
	/// The files the data of this version is made of (the patch list the launcher scans), by path
	/// under the local root. The list is "{localRoot}/patchlist.txt": after a "[Table]" line, one
	/// file a line: path, size in bytes (0: any size), platform.
	/// </summary>
	public class FinalPatchList
	{
		public const string FILE_NAME = "patchlist.txt";

		public class FileInfo
		{
			public string uri = string.Empty;
			public long size = 0;
			public Platform.Type ePlatform = Platform.Type.All;
		}

		static FinalPatchList s_kInstance = null;

		public static FinalPatchList Instance
		{
			get
			{
				if ( s_kInstance == null )
					s_kInstance = new FinalPatchList();
				return s_kInstance;
			}
		}

		public Dictionary<string, FileInfo> FilesList = new Dictionary<string, FileInfo>();

		FinalPatchList()
		{
		}

		/// <summary>
		/// Reads the list under localRoot; false when there is none.
		/// </summary>
		public bool Load( string localRoot )
		{
			FilesList.Clear();
			string path = Path.Combine( localRoot, FILE_NAME );
			if ( !File.Exists( path ) )
				return false;

			foreach ( string line in File.ReadAllLines( path ) )
			{
				string text = line.Trim();
				if ( text.Length == 0 || text.StartsWith( "[" ) || text.StartsWith( "#" ) )
					continue;

				string[] parts = text.Split( '\t' );
				FileInfo kInfo = new FileInfo();
				kInfo.uri = parts[0].Trim();
				if ( parts.Length > 1 )
					long.TryParse( parts[1].Trim(), out kInfo.size );
				if ( parts.Length > 2 )
					kInfo.ePlatform = Platform.Parse( parts[2] );
				FilesList[kInfo.uri] = kInfo;
			}
			return true;
		}
	}
}
