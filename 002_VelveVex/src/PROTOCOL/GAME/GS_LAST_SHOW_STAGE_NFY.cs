namespace PROTOCOL.GAME
{
	public class GS_LAST_SHOW_STAGE_NFY
	{
		public int result;
		public int scene_pos;
	}
}
