namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// How an account signs in to the auth server; the server sends it back as authPlatformType.
	/// </summary>
	public enum eAuthPlatformType
	{
		Ap_None = 0,
		Ap_Teldetec = 1,
		Ap_Google = 2,
		Ap_Guest = 3,
		Ap_NPA = 4,
	}
}
