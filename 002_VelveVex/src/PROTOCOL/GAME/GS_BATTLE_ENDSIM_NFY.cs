namespace PROTOCOL.GAME
{
	public class GS_BATTLE_ENDSIM_NFY
	{
		public int SrvFrame;
	}
}
