/// <summary>
/// The platform whose account the player uses; sent with the login and the error reports.
/// </summary>
public enum ePlayerPlatformType
{
	CYLETIX = 1,
}
