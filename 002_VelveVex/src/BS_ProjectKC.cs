/// <summary>
/// The project's own build settings (NBuildSettings): which service the build is made for
/// ("dev", "qa", "livebackup" or "live") and the service options GlobalFunc reports.
/// </summary>
public class BS_ProjectKC
{
	public string ServiceType = "live";

	public string GCMSenderID = string.Empty;

	public bool ToyLogin = false;

	public bool FiveRocks = false;

	public bool LeagueServerJoin = false;

	/// <summary>
	/// Battles are worked out by the client's simulator (SimBattleStage).
	/// </summary>
	public bool SimulatorIntegration = true;

	/// <summary>
	/// The first remote root (PatchDefine): where the auth list is read before an auth server is
	/// picked, and where a logout goes back to.
	/// </summary>
	public string RemoteRoot = string.Empty;
}
