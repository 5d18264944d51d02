/*
 * Answer to a conquest target search: the defending UID, map and random seed, rice and bonus gold,
 * win and lose scores, ranking group, a seven-entry general table, palace level, counts of
 * buildings, units and camp data, and balance, control and matching values for each side.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_CONQUEST_TARGET_SEARCH_ACK reads it.
	/// </summary>
	public class GS_CONQUEST_TARGET_SEARCH_ACK
	{
		public long DefenseUID;
		public short MapUniq;
		public int RandSeed;
		public int Rice;
		public int Treasurechest_Bonus_Gold;
		public int WinSocre;
		public int LoseSocre;
		public int rankinggroupkind;
		public int[] generalTable = new int[7];
		public int DefensePalaceLevel;
		public int BuildCnt;
		public int BeaconUnitCnt_Defender;
		public int BeaconUnitCnt_Attacker;
		public int CampUnitDataCnt;
		public int CampGeneralDataCnt;
		public int ItemNum;
		public int UnitCnt;
		public int AttackBalanceScore;
		public int AttackFootControlPoint;
		public int AttackerMatchingScore;
		public int DefenseBalanceScore;
		public int DefenseFootControlPoint;
		public int DefenseMatchingScore;
		public int MapHash;
		public int Result;
	}
}
