namespace Simulator
{
	/// <summary>
	/// Who plays a side, read from the team's type: the attack side is played by a person (PC),
	/// the defence by the computer (COM).
	/// </summary>
	public enum eComType
	{
		PC = 0,
		COM = 1,
	}
}
