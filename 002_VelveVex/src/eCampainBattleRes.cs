/// <summary>
/// The outcome of a campaign battle that QuestManager.SendResult_CampainBattle reports.
/// </summary>
public enum eCampainBattleRes : byte
{
	LOSE = 0,
	WIN = 1,
}
