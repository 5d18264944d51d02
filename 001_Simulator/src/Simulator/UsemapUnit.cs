namespace Simulator
{
	/// <summary>
	/// A unit the custom map places at the start: for the player playerNum, kind, subkind and
	/// level at (posX, posZ), its scale (0: normal) and its properties ("A,B,...").
	/// </summary>
	public class UsemapUnit
	{
		public int playerNum;
		public int kind;
		public int subkind;
		public int level = 1;
		public double posX;
		public double posZ;
		public float scale;
		public string properties = string.Empty;
	}
}
