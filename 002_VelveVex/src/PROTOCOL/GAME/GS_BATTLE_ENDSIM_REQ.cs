namespace PROTOCOL.GAME
{
	public class GS_BATTLE_ENDSIM_REQ
	{
		public int SimFrame;
		public int MsgCount;
	}
}
