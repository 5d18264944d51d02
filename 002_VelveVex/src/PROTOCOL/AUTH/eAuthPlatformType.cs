namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// Account platform of an auth-server login (SU_LOGIN_ACK.authPlatformType).
	/// </summary>
	public enum eAuthPlatformType
	{
		Ap_None = 0,
		Ap_Teldetec,
		Ap_Google,
		Ap_Guest,
		Ap_NPA,
		AT_TRY_INHOUSE,
		APT_GUEST,
		APT_GOOGLE,
		APT_TENCENT,
		PFType_Cyletix,
	}
}
