/*
 * Holds one row of the PvP unit-making table as public fields. SetData reads its 20 columns by
 * position, 0 to 19, in the order the fields are declared, and checks no GetColumn result.
 */
namespace BaseTable
{
	using ValtaNix;

	/// <summary>
	/// How a unit (or general) is made in a PvP battle.
	/// Row layout: unitKind, unitCode, nation, buildingkind, sortnum, requireBuildingKind,
	/// requireTechKind, cost, remake_cost, makeTime, firstmaketime, RemainTime, privateUnitSpace,
	/// text_nation, text_explain, pot_image, spritename, tier_frame_name, title_type, title_idx.
	/// </summary>
	public class NrPvPMakeUnitInfo : ISetRow
	{
		public int		unitKind				= 0;
		public string	unitCode				= string.Empty;
		public int		nation					= 0;
		public int		buildingkind			= 0;
		public int		sortnum					= 0;
		public int		requireBuildingKind		= 0;
		public int		requireTechKind			= 0;
		public int		cost					= 0;
		public int		remake_cost				= 0;
		/// <summary>
		/// makeTime, firstmaketime and RemainTime, columns 9 to 11, are the float fields; every
		/// other number in the row is an int.
		/// </summary>
		public float	makeTime				= 0f;
		public float	firstmaketime			= 0f;
		public float	RemainTime				= 0f;
		public int		privateUnitSpace		= 0;
		public int		text_nation				= 0;
		public int		text_explain			= 0;
		public string	pot_image				= string.Empty;
		public string	spritename				= string.Empty;
		public string	tier_frame_name			= string.Empty;
		public string	title_type				= string.Empty;
		public string	title_idx				= string.Empty;

		public NrPvPMakeUnitInfo()
		{
		}

		/// <summary>
		/// The index advances once per read, so the order of these calls is the column layout. If a
		/// column is inserted after cost, remake_cost reads the new column and makeTime reads the
		/// old remake_cost, with no error raised.
		/// </summary>
		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out unitKind);
			row.GetColumn(idx++, out unitCode);
			row.GetColumn(idx++, out nation);
			row.GetColumn(idx++, out buildingkind);
			row.GetColumn(idx++, out sortnum);
			row.GetColumn(idx++, out requireBuildingKind);
			row.GetColumn(idx++, out requireTechKind);
			row.GetColumn(idx++, out cost);
			row.GetColumn(idx++, out remake_cost);
			row.GetColumn(idx++, out makeTime);
			row.GetColumn(idx++, out firstmaketime);
			row.GetColumn(idx++, out RemainTime);
			row.GetColumn(idx++, out privateUnitSpace);
			row.GetColumn(idx++, out text_nation);
			row.GetColumn(idx++, out text_explain);
			row.GetColumn(idx++, out pot_image);
			row.GetColumn(idx++, out spritename);
			row.GetColumn(idx++, out tier_frame_name);
			row.GetColumn(idx++, out title_type);
			row.GetColumn(idx++, out title_idx);
		}
	}
}
