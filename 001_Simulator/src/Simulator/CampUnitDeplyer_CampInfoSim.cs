namespace Simulator
{
	/// <summary>
	/// A defence camp as its deployer sees it: the unit id of the camp in the battle, the
	/// building's index (which its unit plan is keyed by) and how many it holds.
	/// </summary>
	public class CampUnitDeplyer_CampInfoSim
	{
		public short campid;
		public long buildingIdx;
		public int capacity;

		public CampUnitDeplyer_CampInfoSim(short campid, long buildingIdx, int capacity)
		{
			this.campid = campid;
			this.buildingIdx = buildingIdx;
			this.capacity = capacity;
		}
	}
}
