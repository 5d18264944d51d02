namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_NATURAL_OBJECT_REMOVE_START_ACK reads it.
	/// </summary>
	public class GS_NATURAL_OBJECT_REMOVE_START_ACK
	{
		public int i32Result;
		public int i32State;
		public long i64Idx;
		public long i64RemoveCompleteTime;
		public byte byIsCashWorker;
		public byte byWorkType;
		public int i32Kind;
		public long i64WorkerIDX;
	}
}
