namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	/// <summary>
	/// One timed event of a CPU script: when it fires and up to ACTION_LENGTH commands with their
	/// parameters. Row layout: time, then action and param pairs; a missing or empty action is
	/// "NONE", which the CPU skips.
	/// </summary>
	public class NrTablePvpCPU : ISetRow
	{
		public const int ACTION_LENGTH = 5;

		public string	time	= string.Empty;
		public string[]	action	= new string[ACTION_LENGTH];
		public string[]	param	= new string[ACTION_LENGTH];

		public NrTablePvpCPU()
		{
			for (int i = 0; i < ACTION_LENGTH; i++)
			{
				action[i] = "NONE";
				param[i] = string.Empty;
			}
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out time);

			for (int i = 0; i < ACTION_LENGTH; i++)
			{
				row.GetColumn(idx++, out action[i]);
				row.GetColumn(idx++, out param[i]);

				if (action[i].Length == 0)
					action[i] = "NONE";
			}
		}
	}

	/// <summary>
	/// Which CPU script a CPU player runs. Row layout: cpu kind, map kind, nation, script name
	/// (the file ndt/cpuai/{name}.txt).
	/// </summary>
	public class NrTablePvpCpuControl : ISetRow
	{
		public int		cpukind		= 0;
		public int		mapkind		= 0;
		public int		nation		= 0;
		public string	cpuai		= string.Empty;

		public NrTablePvpCpuControl()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out cpukind);
			row.GetColumn(idx++, out mapkind);
			row.GetColumn(idx++, out nation);
			row.GetColumn(idx++, out cpuai);
		}
	}

	/// <summary>
	/// The CPU control rows (ndt/cpuai/pvpcpucontrol.txt) and the CPU scripts they name. A script
	/// is read from ndt/cpuai/{name}.txt, through dataPath, the first time it is asked for.
	/// </summary>
	public class TablePvpCPU : NrTSingleton<TablePvpCPU>, ITable
	{
		public DataPathCallBack dataPath;

		private List<NrTablePvpCpuControl> m_kControls = new List<NrTablePvpCpuControl>();
		private Dictionary<string, List<NrTablePvpCPU>> m_kScripts = new Dictionary<string, List<NrTablePvpCPU>>();

		private TablePvpCPU()
		{
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			m_kControls.Clear();
			m_kScripts.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrTablePvpCpuControl info = isr as NrTablePvpCpuControl;
			if (info != null)
				m_kControls.Add(info);
		}

		/// <summary>
		/// The script of the first control row for this cpu kind, map and nation; a row with map
		/// kind 0 or nation 0 stands for any map or any nation. "NONE" when no row fits.
		/// </summary>
		public string GetControlCpuAI(int cpukind, int mapkind, int nation)
		{
			foreach (NrTablePvpCpuControl info in m_kControls)
			{
				if (info.cpukind != cpukind)
					continue;
				if (info.mapkind != 0 && info.mapkind != mapkind)
					continue;
				if (info.nation != 0 && info.nation != nation)
					continue;

				return info.cpuai;
			}

			return "NONE";
		}

		/// <summary>
		/// The events of the named script, in file order; null when the script file does not load.
		/// </summary>
		public List<NrTablePvpCPU> GetEventList(string cpuAi)
		{
			List<NrTablePvpCPU> list;
			if (m_kScripts.TryGetValue(cpuAi, out list))
				return list;

			if (dataPath == null)
				return null;

			NDataReader dr = new NDataReader();
			dr.UseMD5 = true;
			if (!dr.Load(dataPath(string.Format("ndt/cpuai/{0}.txt", cpuAi), true, string.Empty)) || !dr.BeginSection("[Table]"))
				return null;

			list = new List<NrTablePvpCPU>();
			foreach (NDataReader.Row row in dr)
			{
				NrTablePvpCPU info = new NrTablePvpCPU();
				info.SetData(row);
				list.Add(info);
			}

			m_kScripts.Add(cpuAi, list);
			return list;
		}
	}
}
