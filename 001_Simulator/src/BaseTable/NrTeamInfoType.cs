namespace BaseTable
{
	/// <summary>
	/// Team numbers of the battle players (BattlePlayer.teamID): the players who raid together
	/// fight on the attackers' team, 1.
	/// </summary>
	public enum NrTeamInfoType
	{
		RAID = 1,
	}
}
