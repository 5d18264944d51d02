/// <summary>
/// Item kinds the mailbox shows as reward icons: the paid and free currency (snails), exploit, the
/// roulette tickets, the build time ticket, the exploit booster and the worker time item. Their
/// numbers are the ones GameDef gives the same kinds.
/// </summary>
public enum ITEM
{
	SNAIL = (int)GameDef.E_ITEM_KIND.E_IK_GEM,
	FREE_SNAIL = (int)GameDef.E_ITEM_KIND.E_IK_GOLD,
	EXPLOIT = (int)GameDef.E_ITEM_KIND.E_IK_EXPLOIT,
	GOLDEN_RT_PIECE = (int)GameDef.eITEM_KIND_TYPE.KIND_TICKET_NORMAL,
	DIAMOND_RT_PIECE = (int)GameDef.eITEM_KIND_TYPE.KIND_TICKET_SPECIAL,
	BUILD_TIME_SUBTRACT_TICKET = (int)GameDef.E_ITEM_KIND.E_IK_TIMESUBSTRACT,
	EXPLOIT_BOOST_TIMEBASE = (int)GameDef.E_ITEM_KIND.E_IK_DAYBOOST,
	CASH_WORKERTIME_ITEM = (int)GameDef.E_ITEM_KIND.E_IK_TIMEWORKER,
}
