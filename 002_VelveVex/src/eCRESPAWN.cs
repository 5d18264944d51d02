/// <summary>
/// The unit kinds a natural object sends to work on it: the engineer that clears an object and
/// the swordmen that hunt an animal.
/// </summary>
public enum eCRESPAWN
{
	eCRESPAWN_SLAVE = GameDef.KIND_ENGINEER,
	eCRESPAWN_PRISONER = GameDef.KIND_SWORDMAN,
}
