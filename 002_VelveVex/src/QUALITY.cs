/// <summary>
/// The graphics quality stored in the "QualitySetting" preference; the values match
/// QualityManager.eQualityType (QT_LOW, QT_MEDIUM, QT_HIGH).
/// </summary>
public enum QUALITY
{
	LOW = 0,
	MID = 1,
	HIGH = 2,
}
