// Stand-in for the NPA platform SDK (NPAccount: sign-in, notices, achievements, push).
namespace NPA
{
	/// <summary>
	/// A locale as the SDK keeps it (a language tag; empty when none is known).
	/// </summary>
	public class NPLocale
	{
		public string code = string.Empty;
	}
}
