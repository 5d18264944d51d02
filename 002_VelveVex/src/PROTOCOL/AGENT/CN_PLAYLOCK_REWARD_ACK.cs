namespace ValtaNix.CyletixAgent.PROTOCOL
{
	/// <summary>
	/// Reply of the Cyletix agent, passed to CyletixHandler.
	/// </summary>
	public class CN_PLAYLOCK_REWARD_ACK
	{
		public bool result;
		public string questKey;
	}
}
