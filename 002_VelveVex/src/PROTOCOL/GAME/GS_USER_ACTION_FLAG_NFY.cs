namespace PROTOCOL.GAME
{
	public class GS_USER_ACTION_FLAG_NFY
	{
		public bool[] bFlag = new bool[73];
	}
}
