namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// Result codes of an auth server login; failures are negative.
	/// </summary>
	public enum e_AUTHRESULTTYPE
	{
		AUTH_FAIL_ALREADY_LOGIN = -11,
	}
}
