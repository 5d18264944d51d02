namespace GAME
{
	/// <summary>
	/// The guild's definitions (callers name them as NewGuildDefine.X, or import them with
	/// `using static GAME.NewGuildDefine`).
	/// </summary>
	public static class NewGuildDefine
	{
		/// <summary>
		/// Rank of a guild member; a higher value is a higher rank. The management ranks are also
		/// named MANAGER (officer), TOP_MANAGER and VICEMASTER (sub master) and MASTER.
		/// </summary>
		public enum eNEWGUILD_MEMBER_RANK : byte
		{
			NGMR_NONE = 0,
			NGMR_NEW = 1,
			NGMR_MEMBER = 2,
			NGMR_OFFICER = 3,
			NGMR_SUB_MASTER = 4,
			NGMR_MASTER = 5,

			MANAGER = NGMR_OFFICER,
			TOP_MANAGER = NGMR_SUB_MASTER,
			VICEMASTER = NGMR_SUB_MASTER,
			MASTER = NGMR_MASTER,
		}
	}
}
