namespace PROTOCOL.GAME
{
	/// <summary>
	/// The client sends it to the game server as ePACKET_ID.GS_TERRITORY_CHANGE_SET_NFY.
	/// </summary>
	public class GS_TERRITORY_CHANGE_SET_NFY
	{
		public byte byTerritoryChangeKind;
	}
}
