/// <summary>
/// Types of the time-limited packages a character holds; PACKAGE_TYPE_TIME_MAX is their count.
/// </summary>
public enum PACKAGE_TYPE
{
	PACKAGE_DAILY = 0,
	PACKAGE_TYPE_TIME_MAX,
}
