/// <summary>
/// A side of a battle. ePlayer tells which player a side is: the first player's buildings show
/// their health in green, the other's in red.
/// </summary>
public class BattleAlly
{
	public enum ePlayer
	{
		Player1,
		Player2
	}
}
