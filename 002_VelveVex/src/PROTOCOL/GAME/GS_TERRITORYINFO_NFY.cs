/*
 * Territory state the game server pushes to the client, read one public field after another by
 * NkDeserializePacket.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_TERRITORYINFO_NFY reads it.
	/// </summary>
	public class GS_TERRITORYINFO_NFY
	{
		/// <summary>
		/// Declaration order is the wire order, so reordering, adding or retyping fields shifts
		/// every later field.
		/// </summary>
		public short MapUniq;
		public int Score;
		public int Rice;
		public int Tree;
		public int Stone;
		public int Iron;
		public short Prisoner;
		public long GuardTime;
		public int IsDestroy;
		public int HorseNum;
		public int deposit_resource;
		public byte i8TerritoryChange;
		public byte i8AddWorkerCount;
		public int DayPlayTimeMinute;
		public long cashWorkerExpireDate;
	}
}
