namespace Simulator
{
	/// <summary>
	/// The general kind that a camp building holds.
	/// </summary>
	public class CAMPGENERAL_INFO
	{
		public long buildid;
		public int unitkind;
	}
}
