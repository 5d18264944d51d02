/*
 * Carries one player's slot in a PvP room: identity, team, readiness, scores, grades, and
 * fixed-size reinforcement and general tables.
 */
namespace PROTOCOL.COMMON
{
	/// <summary>
	/// Record of the game protocol, carried inside a packet or read after one.
	/// </summary>
	public class PVP_USER_INFO
	{
		public long UID;
		public char[] NickName = new char[21];
		public bool IsSlotInPlayer;
		public byte Team;
		public int BalanceScore;
		public int Score;
		public byte bySlotIndex;
		public int Level;
		public byte Nation;
		public byte IsReady;
		public long Gold;
		public int Kind;
		public byte byIsChief;
		public byte byUserType;
		public int BeforeSeasonGrade;
		public int Grade;
		public Simulator.PVP_REINFORCEMENT_INFO[] Reinforcmentinfo = new Simulator.PVP_REINFORCEMENT_INFO[50];
		public int[] generalTable = new int[7];
		public int MapPosIndex;

		public PVP_USER_INFO()
		{
			// Each of the 50 entries gets its own object, so any slot can be filled in place
			// without a null check. NickName and generalTable hold value types and need no such
			// loop.
			for (int i = 0; i < Reinforcmentinfo.Length; i++) Reinforcmentinfo[i] = new Simulator.PVP_REINFORCEMENT_INFO();
		}
	}
}
