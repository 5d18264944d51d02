namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// What a one-time web key is asked for (OTP_AuthKey).
	/// </summary>
	public enum OTP_EXTRATYPE
	{
		OTP_EXTRATYPE_NONE = 0,
		OTP_EXTRATYPE_GUILDMARK,
	}
}
