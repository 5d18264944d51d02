// Stand-in for the NPA platform SDK (NPAccount: sign-in, notices, achievements, push).
using System.Collections.Generic;

namespace NPA
{
	/// <summary>
	/// The named values the customer-service plate shows (game version, server, character ...).
	/// </summary>
	public class NPCSInfo : Dictionary<string, string>
	{
	}
}
