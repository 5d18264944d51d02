namespace PROTOCOL.GAME
{
	public class GS_TERRITORYINFO_NFY
	{
		public int MapUniq;
		public int Score;
		public int Rice;
		public int Tree;
		public int Stone;
		public int Iron;
		public int Prisoner;
		public long GuardTime;
		public int IsDestroy;
		public int HorseNum;
		public int deposit_resource;
		public sbyte i8TerritoryChange;
		public sbyte i8AddWorkerCount;
		public int DayPlayTimeMinute;
		public long cashWorkerExpireDate;
	}
}
