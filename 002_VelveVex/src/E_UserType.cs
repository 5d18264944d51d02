/// <summary>
/// How a user is in a PvP room (byUserType of the room packets): a player in a slot, or an
/// observer.
/// </summary>
public enum E_UserType : byte
{
	UT_NONE = 0,
	UT_NORMAL = 1,
	UT_OBSERVE = 2,
}
