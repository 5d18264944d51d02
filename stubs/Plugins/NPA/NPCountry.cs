// Stand-in for the NPA platform SDK (NPAccount: sign-in, notices, achievements, push).
namespace NPA
{
	/// <summary>
	/// A country as the SDK keeps it (an ISO code; empty when none is known).
	/// </summary>
	public class NPCountry
	{
		public string code = string.Empty;
	}
}
