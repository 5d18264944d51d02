/// <summary>
/// The player settings of the build (NBuildSettings): product name and bundle version.
/// </summary>
public class BS_PlayerSettings
{
	public string productName = string.Empty;

	/// <summary>
	/// An integer; MainFramework and the login send it as the client version.
	/// </summary>
	public string bundleVersion = "0";
}
