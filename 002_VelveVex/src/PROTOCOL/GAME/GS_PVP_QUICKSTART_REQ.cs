namespace PROTOCOL.GAME
{
	public class GS_PVP_QUICKSTART_REQ
	{
		public byte byPlayerCountType;
		public byte bySelectGeneral_Nation;
		public int i32SelectGeneral;
	}
}
