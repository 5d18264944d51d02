namespace Simulator
{
	/// <summary>
	/// The reinforcement (learned) level and experience of one unit kind.
	/// </summary>
	public class PVP_REINFORCEMENT_INFO
	{
		public int Kind;
		public int Level;
		public int Exp;
	}
}
