namespace PROTOCOL.GAME
{
	public class GS_PVP_FREEROOM_SLOT_CHANGE_NFY
	{
		public int[] SlotInfo = new int[5];
	}
}
