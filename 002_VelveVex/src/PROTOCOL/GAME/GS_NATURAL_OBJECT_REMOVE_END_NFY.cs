namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NATURAL_OBJECT_REMOVE_END_NFY reads it.
	/// </summary>
	public class GS_NATURAL_OBJECT_REMOVE_END_NFY
	{
		public long i64Idx;
		public long i64WorkerIDX;
		public int i32Result;
		public int i32Cash_Add;
		public int i32Cash_Cur;
		public int i32Gold_Add;
		public int i32Gold_Cur;
		public int i32Exploit_Add;
		public int i32Exploit_Cur;
	}
}
