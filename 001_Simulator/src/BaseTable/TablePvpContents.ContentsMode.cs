namespace BaseTable
{
	public partial class NrPvpContentsInfo
	{
		/// <summary>
		/// The mode a PvP contents row belongs to (m_iMode).
		/// </summary>
		public enum eContentsMode
		{
			SIEGE = 0,
			PVP = 1,
		}
	}
}
