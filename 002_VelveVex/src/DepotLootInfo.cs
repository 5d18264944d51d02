/// <summary>
/// What a resource store of the defender can be looted of in a battle: at most maxlootAmount.
/// </summary>
public class DepotLootInfo
{
	public long maxlootAmount;
}
