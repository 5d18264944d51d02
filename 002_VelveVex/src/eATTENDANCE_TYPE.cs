/// <summary>
/// What an attendance request (GS_ATTENDANCE_SET_REQ.type) claims: the day's attendance, or the
/// reward for a full card.
/// </summary>
public enum eATTENDANCE_TYPE
{
	ATTENDANCE_TYPE_BASIC = 0,
	ATTENDANCE_TYPE_ALLCHECK = 1,
}
