// Stand-in for the NPA platform SDK (NPAccount: sign-in, notices, achievements, push).
using SimpleJSON;

namespace NPA
{
	/// <summary>
	/// The answer to one request: its tag and the JSON the SDK returns ({"errorCode": n, ...}, 0 on
	/// success).
	/// </summary>
	public class NPResult
	{
		public NPRequestTypeTag requestTag;

		public JSONNode resultJson;

		public NPResult(NPRequestTypeTag requestTag, JSONNode resultJson)
		{
			this.requestTag = requestTag;
			this.resultJson = resultJson;
		}
	}
}
