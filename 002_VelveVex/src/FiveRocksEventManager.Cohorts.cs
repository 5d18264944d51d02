/// <summary>
/// The cohort variables of FiveRocksEventManager: the index (1 to 5) of the analytics cohort
/// variable a value is recorded under.
/// </summary>
public partial class FiveRocksEventManager
{
	public enum COHORTS
	{
		WORKER = 1,
		NONE_WORKER = 2,
	}
}
