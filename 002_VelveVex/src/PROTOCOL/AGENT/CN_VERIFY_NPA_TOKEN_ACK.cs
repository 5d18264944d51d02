namespace ValtaNix.CyletixAgent.PROTOCOL
{
	/// <summary>
	/// Reply of the Cyletix agent, passed to CyletixHandler.
	/// </summary>
	public class CN_VERIFY_NPA_TOKEN_ACK
	{
		public bool result;
		public long npSN;
	}
}
