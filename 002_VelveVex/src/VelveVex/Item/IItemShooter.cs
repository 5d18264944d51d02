namespace VelveVex.Item
{
    /// <summary>
    /// The shooter of an item's flight to the UI (TsItemPathCtrl), driven through ItemHandler.
    /// </summary>
    public interface IItemShooter : IShooter
    {
    }
}
