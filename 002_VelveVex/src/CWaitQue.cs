/// <summary>
/// The items a building is waiting to make, by item kind: the same queue as the item maker's
/// CItemWaitQue (ItemMake.cs), under the name CTerritoryBuilding gives it.
/// </summary>
public class CWaitQue : CItemWaitQue
{
}
