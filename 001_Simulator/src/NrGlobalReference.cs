/// <summary>
/// Settings of the running application that other code looks up: the Android package name it runs
/// under (empty when it does not run on Android).
/// </summary>
public class NrGlobalReference : NrTSingleton<NrGlobalReference>
{
	public string AndroidJavaClassName = string.Empty;

	private NrGlobalReference()
	{
	}
}
