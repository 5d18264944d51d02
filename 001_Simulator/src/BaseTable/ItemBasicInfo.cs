namespace BaseTable
{
	/// <summary>
	/// The item system's shared numbers.
	/// </summary>
	public class ItemBasicInfo
	{
		/// <summary>
		/// The system messages of the item system, by their message number.
		/// </summary>
		public enum NrItemSystemType
		{
			MESSAGE__INVENTORY_IS_FULL = 1,
		}
	}
}
