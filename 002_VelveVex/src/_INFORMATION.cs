/// <summary>
/// Kinds of objects that stand for no unit of the unit table: a dummy object only carries
/// information (kind 0, which no table row uses).
/// </summary>
public enum _INFORMATION
{
	DUMMY_INFORMATION = 0,
}
