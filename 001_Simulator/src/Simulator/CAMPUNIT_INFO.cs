namespace Simulator
{
	/// <summary>
	/// The share (rate) of one unit kind in a camp building's defence.
	/// </summary>
	public class CAMPUNIT_INFO
	{
		public long i64rBuildID;
		public int i32rUnitKind;
		public short i16rRate;
	}
}
