namespace BaseTable
{
	using System;
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// A buff object of a PvP map: the unit it spawns, when it spawns again, where, and what it
	/// casts on the unit that captures it.
	///
	/// Row layout: kind, target unit kind, target level, capture type, capture team (-1 any),
	/// notify message key (-1 none), magic kind, remove time (seconds), regen conditions, make
	/// positions.
	/// Regen conditions: entries split by '/', each "type,value,value2" with type FirstTime or
	/// CoolTime (value plus a random part up to value2, in seconds), or "AfterWeather,w1,w2..."
	/// (the weather types whose end lets it spawn).
	/// Make positions: entries split by '/', each "left,bottom,right,top" in cells.
	/// </summary>
	public class NrPvpBuffObject : ISetRow
	{
		/// <summary>
		/// How the object is captured: by the unit that kills it, or (NoKill, the object being
		/// invincible) by a unit that comes near it.
		/// </summary>
		public static class eCapture
		{
			public const int Kill = 1;
			public const int NoKill = 2;
		}

		/// <summary>
		/// Who captures a NoKill object: a unit that comes near it.
		/// </summary>
		public static class eCaptureType
		{
			public const int UNIT = eCapture.NoKill;
		}

		public enum eRegenType
		{
			FirstTime,
			CoolTime,
			AfterWeather,
		}

		public class regenCon
		{
			public eRegenType	regenType;
			public float		value;
			public float		value2;
			public List<int>	valueList = new List<int>();
		}

		public class makePos
		{
			public int left;
			public int bottom;
			public int right;
			public int top;
		}

		public int		kind				= 0;
		public int		targetKind			= 0;
		public int		targetLevel			= 0;
		public int		captureType			= 0;
		public int		captureTeamID		= -1;
		public int		notifyMessageKey	= -1;
		public int		magicKind			= 0;
		public double	removeTime			= 0;

		public List<regenCon>	regenConditionList	= new List<regenCon>();
		public List<makePos>	makePositionList	= new List<makePos>();

		public NrPvpBuffObject()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			string regen;
			string positions;

			row.GetColumn(idx++, out kind);
			row.GetColumn(idx++, out targetKind);
			row.GetColumn(idx++, out targetLevel);
			row.GetColumn(idx++, out captureType);
			row.GetColumn(idx++, out captureTeamID);
			row.GetColumn(idx++, out notifyMessageKey);
			row.GetColumn(idx++, out magicKind);
			row.GetColumn(idx++, out removeTime);
			row.GetColumn(idx++, out regen);
			row.GetColumn(idx++, out positions);

			foreach (string entry in regen.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] field = entry.Split(',');
				regenCon con = new regenCon();
				con.regenType = (eRegenType)Enum.Parse(typeof(eRegenType), field[0].Trim(), true);

				if (con.regenType == eRegenType.AfterWeather)
				{
					for (int i = 1; i < field.Length; i++)
						con.valueList.Add(int.Parse(field[i]));
				}
				else
				{
					con.value = float.Parse(field[1], System.Globalization.CultureInfo.InvariantCulture);
					con.value2 = float.Parse(field[2], System.Globalization.CultureInfo.InvariantCulture);
				}

				regenConditionList.Add(con);
			}

			foreach (string entry in positions.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] field = entry.Split(',');
				makePos pos = new makePos();
				pos.left = int.Parse(field[0]);
				pos.bottom = int.Parse(field[1]);
				pos.right = int.Parse(field[2]);
				pos.top = int.Parse(field[3]);
				makePositionList.Add(pos);
			}
		}
	}

	/// <summary>
	/// The buff objects by kind; a later row for a kind replaces the earlier one.
	/// </summary>
	public class TablePvpBuffObject : NrTSingleton<TablePvpBuffObject>, ITable
	{
		private Dictionary<int, NrPvpBuffObject> m_kTable = new Dictionary<int, NrPvpBuffObject>();

		private TablePvpBuffObject()
		{
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			m_kTable.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrPvpBuffObject info = isr as NrPvpBuffObject;
			if (info != null)
				m_kTable[info.kind] = info;
		}

		/// <summary>
		/// Null for a kind with no row.
		/// </summary>
		public NrPvpBuffObject Get(int kind)
		{
			NrPvpBuffObject info;
			if (!m_kTable.TryGetValue(kind, out info))
				return null;

			return info;
		}
	}
}
