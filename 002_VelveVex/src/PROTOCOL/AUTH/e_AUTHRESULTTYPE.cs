namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// Result code of an auth-server login (SU_LOGIN_ACK.resultCode).
	/// </summary>
	public enum e_AUTHRESULTTYPE
	{
		AUTH_FAIL_ALREADY_LOGIN = -11,
	}
}
