// Stand-in for the NPA platform SDK (NPAccount: sign-in, notices, achievements, push).
namespace NPA
{
	/// <summary>
	/// Tells which SDK screen was closed.
	/// </summary>
	public class NPCloseResult
	{
		public string screenName;
	}
}
