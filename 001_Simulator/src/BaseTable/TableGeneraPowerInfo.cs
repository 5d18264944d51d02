/*
 * Loads general power values into one flat dictionary keyed by a composite string.
 * NrGeneralPowerInfo.SetData reads the general kind, magic level and parameter type, then pushes
 * every (target kind, value) pair straight into the TableGeneralPowerInfo singleton. The table's
 * own Add(ISetRow) does nothing, so rows are stored as a side effect of parsing. GetValue rebuilds
 * the same key and returns 0 when it is absent.
 */
namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;
	public class NrGeneralPowerInfo : ISetRow
	{
		public NrGeneralPowerInfo()
		{

		}
		private static NrGeneralPowerInfo _singletance = null;
		/// <summary>
		/// The instance is created on first access and the same one is reused afterward.
		/// </summary>
		public static NrGeneralPowerInfo Singletance
		{
			get
			{
				if (_singletance != null)
					return _singletance;

				_singletance = new NrGeneralPowerInfo();
				return _singletance;
			}
		}
		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			int generalkind			= 0;
			string generatyoeName	= string.Empty;
			string intro			= string.Empty;
			int magiclevel			= 1;
			string paramtype		= string.Empty;
			NrMagicInfo.eParamType paramType = NrMagicInfo.eParamType.NONE;
			

			row.GetColumn(idx++, out generalkind);
			// The name and intro columns are read only to move the column index forward.
			row.GetColumn(idx++, out generatyoeName);
			row.GetColumn(idx++, out intro);
			row.GetColumn(idx++, out magiclevel);
			row.GetColumn(idx++, out paramtype);

			paramType = NrMagicInfo.GetParamType(paramtype);

			// All remaining columns are read as (target kind, value) pairs, and each pair becomes
			// one dictionary entry.
			while (idx < row.ColumnCount)
			{
				int targetkind	= 0;
				float value		= 0.0f;
				row.GetColumn(idx++, out targetkind);
				row.GetColumn(idx++, out value);
				NrTSingleton<TableGeneralPowerInfo>.Instance.Add(generalkind, magiclevel,
					paramType, targetkind, value);
			}
		}
	}
	public class TableGeneralPowerInfo : NrTSingleton<TableGeneralPowerInfo>, ITable
	{
		Dictionary<string, float> generalpowerupinfos = new Dictionary<string, float>();
		private TableGeneralPowerInfo()
		{

		}
		public bool Initialize()
		{
			return true;
		}
		public void Clear()
		{
			generalpowerupinfos.Clear();
		}
		public void Release()
		{
			generalpowerupinfos.Clear();
		}
		public void Add(ISetRow isr)
		{
		}
		/// <summary>
		/// A later value for the same key overwrites the earlier one.
		/// </summary>
		public void Add(int generalkind, int magiclevel, NrMagicInfo.eParamType paramtype, int targetkind, float value)
		{
			string key = make_key(generalkind, magiclevel, paramtype, targetkind);
			if (generalpowerupinfos.ContainsKey(key) == false)
				generalpowerupinfos.Add(key, value);
			else
				generalpowerupinfos[key] = value;
			return;
		}
		/// <summary>
		/// The parameter type is written as its integer value. For example, kind 101, level 2, type
		/// value 3 and target 7 give "101#2#3#7".
		/// </summary>
		public string make_key(int generalkind, int magiclevel, NrMagicInfo.eParamType paramtype, int targetkind)
		{
			string retString = string.Format(
						"{0}#{1}#{2}#{3}",
						generalkind, magiclevel, (int)paramtype, targetkind);

			return retString;
		}
		/// <summary>
		/// Returns 0 when the key is absent, unlike the damage weight table, whose default is 1.
		/// </summary>
		public float GetValue(int generalkind, int magiclevel, NrMagicInfo.eParamType paramtype, int targetkind)
		{
			string key = make_key(generalkind, magiclevel, paramtype, targetkind);

			if (generalpowerupinfos.ContainsKey(key) == false)
				return 0.0f;
			return generalpowerupinfos[key];

		}
	}
}
