using UnityEngine;

namespace DEFINE
{
	/// <summary>
	/// Where patches come from and go to. The remote root is the address of the auth server the
	/// player picked (HTTP_PATH_OUTTER, set from the auth list), at first the build's setting
	/// (GetFirstRemoteRoot); the local root is the persistent data folder.
	/// </summary>
	public static class PatchDefine
	{
		public static string HTTP_PATH_OUTTER = GetFirstRemoteRoot();

		public static string GetFirstRemoteRoot()
		{
			return NBuildSettings.Instance.GetApplier<BS_ProjectKC>().RemoteRoot;
		}

		public static void SetHttpPathOutter( string url )
		{
			HTTP_PATH_OUTTER = url ?? string.Empty;
		}

		/// <summary>
		/// The address as the auth list gave it.
		/// </summary>
		public static string GetRemoteRoot_Origin()
		{
			return HTTP_PATH_OUTTER;
		}

		/// <summary>
		/// The address without a trailing '/', ready for "/..." to be appended.
		/// </summary>
		public static string GetRemoteRoot()
		{
			return HTTP_PATH_OUTTER.TrimEnd( '/' );
		}

		public static string GetLocalRoot()
		{
			return Application.persistentDataPath;
		}
	}
}
