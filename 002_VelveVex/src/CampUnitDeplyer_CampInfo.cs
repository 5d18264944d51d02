/// <summary>
/// A camp the CampUnitDeployer fills: its building id and building kind.
/// </summary>
public class CampUnitDeplyer_CampInfo
{
	public long idx;
	public int kind;

	public CampUnitDeplyer_CampInfo(long idx, int kind)
	{
		this.idx = idx;
		this.kind = kind;
	}
}
