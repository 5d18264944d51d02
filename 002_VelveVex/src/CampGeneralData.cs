/// <summary>
/// The general a camp's unit plan puts at the camp's head.
/// </summary>
public class CampGeneralData
{
	public int generalkind;
}
