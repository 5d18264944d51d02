/// <summary>
/// The kind of result a battle's end request reports (byResultType): a player's own result, or
/// the result an observer saw.
/// </summary>
public enum eBattleResult : byte
{
	NORMAL = 0,
	OBSERVERRESULT = 1,
}
