namespace ValtaNix.CyletixAgent.PROTOCOL
{
	public class CN_VERIFY_NPA_TOKEN_ACK
	{
		public bool result;
		public long npSN;
	}
}
