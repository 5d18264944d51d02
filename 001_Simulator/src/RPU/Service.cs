using System.Collections;
using System.IO;
using UnityEngine;

namespace RPU
{
	/// <summary>
	/// Loads of files and web data for the game: from the device (the persistent data folder), from
	/// the web, or by the service's mode (SetDefaultService: the root address a relative path is
	/// under). Each load runs on WWWBehaviour and hands the result to its callback (run as a
	/// coroutine); the AsyncWait it returns tells when it is done. Web data of the group
	/// PERSISTENT_ARCHIVE_MOBILE_MODE is kept under {persistentDataPath}/rpucache and read from
	/// there the next time. Loads between BeginProgress and EndProgress count as one batch
	/// (BatchProgress).
	/// </summary>
	public static class Service
	{
		const string CACHE_FOLDER = "rpucache";

		static WWWMode s_eMode = WWWMode.HTTP;
		static string s_strRoot = string.Empty;
		static string s_strCachePath = string.Empty;
		static WWWDownloadCallback s_kDefaultCallback = null;

		static bool s_bInBatch = false;
		static int s_iBatchTotal = 0;
		static int s_iBatchDone = 0;

		/// <summary>
		/// The mode and root address of the managed loads, a folder for their cache (empty: the
		/// default one) and the callback of loads given none.
		/// </summary>
		public static void SetDefaultService( WWWMode eMode, string strRoot, string strCachePath, WWWDownloadCallback kDefaultCallback )
		{
			s_eMode = eMode;
			s_strRoot = strRoot ?? string.Empty;
			s_strCachePath = strCachePath ?? string.Empty;
			s_kDefaultCallback = kDefaultCallback;
		}

		public static void BeginProgress()
		{
			s_bInBatch = true;
			s_iBatchTotal = 0;
			s_iBatchDone = 0;
		}

		public static void EndProgress()
		{
			s_bInBatch = false;
		}

		/// <summary>
		/// How much of the last batch is done, 0 to 1 (1 for an empty batch).
		/// </summary>
		public static float BatchProgress
		{
			get { return s_iBatchTotal == 0 ? 1f : (float)s_iBatchDone / s_iBatchTotal; }
		}

		static string CacheRoot
		{
			get { return string.IsNullOrEmpty( s_strCachePath ) ? Path.Combine( Application.persistentDataPath, CACHE_FOLDER ) : s_strCachePath; }
		}

		static string CacheFile( string url )
		{
			return Path.Combine( CacheRoot, ( (uint)url.GetHashCode() ).ToString( "x8" ) + "_" + Path.GetFileName( url.Split( '?' )[0] ) );
		}

		static string FileURL( string path )
		{
			return "file://" + path;
		}

		static string LocalPath( string relative )
		{
			return Application.persistentDataPath + "/" + ( relative ?? string.Empty ).TrimStart( '/' );
		}

		/// <summary>
		/// A file under the persistent data folder ("/ndt/...").
		/// </summary>
		public static AsyncWait LoadAsyncFromFile( string path, WWWDownloadCallback callback, AssetCacheGroup eGroup )
		{
			return Load( FileURL( LocalPath( path ) ), null, callback );
		}

		/// <summary>
		/// Data at a web address; kept on the device for the persistent group.
		/// </summary>
		public static AsyncWait LoadAsyncFromPureWeb( string url, WWWDownloadCallback callback, AssetCacheGroup eGroup )
		{
			if ( eGroup == AssetCacheGroup.PERSISTENT_ARCHIVE_MOBILE_MODE )
			{
				string cache = CacheFile( url );
				if ( File.Exists( cache ) )
					return Load( FileURL( cache ), null, callback );
				return Load( url, cache, callback );
			}
			return Load( url, null, callback );
		}

		/// <summary>
		/// A file by the service's mode: in the persistent data folder (the persistent mode or
		/// group), or under the root address.
		/// </summary>
		public static AsyncWait LoadAsyncManagedMode( string uri, WWWDownloadCallback callback, AssetCacheGroup eGroup )
		{
			if ( s_eMode == WWWMode.PERSISTENT_MOBILE_MODE || s_eMode == WWWMode.FILE || eGroup == AssetCacheGroup.PERSISTENT_ARCHIVE_MOBILE_MODE )
			{
				string local = LocalPath( uri );
				if ( File.Exists( local ) || string.IsNullOrEmpty( s_strRoot ) )
					return Load( FileURL( local ), null, callback );
				return Load( s_strRoot.TrimEnd( '/' ) + "/" + uri.TrimStart( '/' ), local, callback );
			}
			return Load( s_strRoot.TrimEnd( '/' ) + "/" + uri.TrimStart( '/' ), null, callback );
		}

		static AsyncWait Load( string url, string keepPath, WWWDownloadCallback callback )
		{
			AsyncWait kWait = new AsyncWait();
			kWait.url = url;
			if ( s_bInBatch )
				++s_iBatchTotal;

			WWWBehaviour.Instance.StartCoroutine( Run( kWait, keepPath, callback ?? s_kDefaultCallback, s_bInBatch ) );
			return kWait;
		}

		static IEnumerator Run( AsyncWait kWait, string keepPath, WWWDownloadCallback callback, bool bBatch )
		{
			kWait.www = new WWW( kWait.url );
			while ( !kWait.www.isDone )
				yield return null;

			bool bError = !string.IsNullOrEmpty( kWait.www.error );
			if ( !bError && !string.IsNullOrEmpty( keepPath ) )
			{
				Directory.CreateDirectory( Path.GetDirectoryName( keepPath ) );
				File.WriteAllBytes( keepPath, kWait.www.bytes );
			}

			if ( callback != null )
				yield return WWWBehaviour.Instance.StartCoroutine( callback( kWait.www, bError ) );

			if ( bBatch )
				++s_iBatchDone;
			kWait.isDone = true;
		}
	}
}
