/// <summary>
/// One line of a camp's unit plan: the unit kind the camp is filled with, and its share of the
/// camp in percent.
/// </summary>
public class CampUnitData
{
	public int kind;
	public int rate;
	/// <summary>The share before it is rounded to whole percent, while the player moves the sliders.</summary>
	public float rate_float;

	public CampUnitData(int kind, int rate)
	{
		this.kind = kind;
		this.rate = rate;
		this.rate_float = rate;
	}
}
