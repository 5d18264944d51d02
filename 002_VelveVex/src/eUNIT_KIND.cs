/// <summary>
/// Unit kinds the make-unit screen names. The civilization unit has no first-press help: the
/// screen shows it no NEW mark and queues it at once.
/// </summary>
public enum eUNIT_KIND
{
	CIVILIZATION_NK = 0,
}
