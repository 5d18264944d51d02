/*
 * Loads progress-message rows from a text resource and groups them by kind for lookup. LoadTXT
 * fetches the text through NTextManager and hands it to an NDataReader. CommonParse then walks the
 * rows of its [Table] section, turns each into an NrProgressMentInfo, and Add files it under its
 * kind. Unlike the other tables here, it parses its own resource rather than being fed rows
 * through ISetRow calls.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class NrProgressMentInfo : ISetRow
	{
		public int kind;
		public string ment;

		public void SetData(NDataReader.Row row)
		{
			row.GetColumn(0, out kind);
			row.GetColumn(1, out ment);
		}
	}

    public class TableProgressMent : NrTSingleton<TableProgressMent>
	{
		/// <summary>
		/// Rows that share a kind stay in one list, in the order they were read.
		/// </summary>
		private Dictionary<int, List<NrProgressMentInfo>> ProgressMentList = new Dictionary<int, List<NrProgressMentInfo>>();

        TableProgressMent()
		{
		}

		public bool Initialize()
		{
			return true;
		}

        public List<NrProgressMentInfo> Get(int kind)
		{
			// Returns null, not an empty list, for a kind with no rows.
			if (ProgressMentList.ContainsKey(kind) == false) return null;

			return ProgressMentList[kind];
		}

		public void Add(int kind, NrProgressMentInfo info)
		{
			if (ProgressMentList.ContainsKey(kind))
			{
				ProgressMentList[kind].Add(info);
			}
			else
			{
				List<NrProgressMentInfo> new_list = new List<NrProgressMentInfo>();
				new_list.Add(info);
				ProgressMentList.Add(kind, new_list);
			}
		}

		private void CommonParse( NDataReader dr )
		{
			// Without a [Table] section nothing is added and nothing is logged.
			if (!dr.BeginSection("[Table]")) return;

			int nCount = 0;
			
			foreach (var row in dr)
			{
				NrProgressMentInfo table_info = new NrProgressMentInfo();
				table_info.SetData(row);

				NrTSingleton<TableProgressMent>.Instance.Add(table_info.kind, table_info);

				nCount++;
			}

            NDebug.Log("TableFirstLoadInfo Count = {0}", nCount);
		}

		public void LoadTXT( string filepath )
		{
			ValtaNix.NDataReader dr = new ValtaNix.NDataReader();

            string fileData = NTextManager.Instance.LoadTextResources(filepath);

			dr.LoadFrom(fileData);
			CommonParse(dr);
		}
	}
}
