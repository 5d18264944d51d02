namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_SIEGE_RANDOM_MISSION_COMPLETE_ACK reads it.
	/// </summary>
	public class GS_SIEGE_RANDOM_MISSION_COMPLETE_ACK
	{
		public int Result;
		public int Cash;
		public int Gold;
		public int Exploit;
		public int Kind;
	}
}
