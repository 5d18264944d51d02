/// <summary>
/// Territory facilities by the building kind that provides them.
/// </summary>
public enum FACILITYINDEX
{
	/// <summary>The dog house: the hunters that go after the wild creatures come from it.</summary>
	FACILITY_HUNT = GameDef.KIND_DOGHOUSE,
}
