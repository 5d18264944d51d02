namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_PVP_REINFORCEMENT_SET_ACK reads it.
	/// </summary>
	public class GS_PVP_REINFORCEMENT_SET_ACK
	{
		public int Exploit;
		public int Kind;
		public int Cash;
		public int Level;
		public int Exp;
	}
}
