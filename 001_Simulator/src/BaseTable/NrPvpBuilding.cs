namespace BaseTable
{
	using ValtaNix;

	/// <summary>
	/// How a building is built in a PvP battle.
	/// Row layout: buildingkind, buildingcode, nation, sortnum, require_buildingkind, cost,
	/// maketime, firstmaketime, SameTimeProduction.
	/// </summary>
	public class NrPvpBuilding : ISetRow
	{
		public int		buildingkind			= 0;
		public string	buildingcode			= string.Empty;
		public int		nation					= 0;
		public int		sortnum					= 0;
		public int		require_buildingkind	= 0;
		public int		cost					= 0;
		public float	maketime				= 0f;
		public float	firstmaketime			= 0f;
		public int		SameTimeProduction		= 0;

		public NrPvpBuilding()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out buildingkind);
			row.GetColumn(idx++, out buildingcode);
			row.GetColumn(idx++, out nation);
			row.GetColumn(idx++, out sortnum);
			row.GetColumn(idx++, out require_buildingkind);
			row.GetColumn(idx++, out cost);
			row.GetColumn(idx++, out maketime);
			row.GetColumn(idx++, out firstmaketime);
			row.GetColumn(idx++, out SameTimeProduction);
		}
	}
}
