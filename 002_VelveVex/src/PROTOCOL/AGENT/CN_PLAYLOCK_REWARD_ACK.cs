namespace ValtaNix.CyletixAgent.PROTOCOL
{
	public class CN_PLAYLOCK_REWARD_ACK
	{
		public bool result;
		public int questKey;
	}
}
