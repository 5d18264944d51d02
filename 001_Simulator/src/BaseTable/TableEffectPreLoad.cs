/*
 * Collects distinct effect file names in load order, one from the first column of each row.
 * GetList hands out the live list.
 */
namespace BaseTable
{
	using System;
	using System.Collections.Generic;
	using ValtaNix;

	public class NrEffectPreLoad : ISetRow
	{
		public string FileName = string.Empty;

		public NrEffectPreLoad()
		{
		}

		public void SetData(NDataReader.Row row)
		{
            // Only column 0 is read, and any further columns are ignored.
            row.GetColumn(0, out this.FileName);
		}
	};
	
	public class TableEffectPreLoad : NrTSingleton<TableEffectPreLoad>, ITable
	{
		private List<string> _infoList = new List<string>();

		private TableEffectPreLoad()
		{

		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			_infoList.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrEffectPreLoad recv_class = isr as NrEffectPreLoad;

			if (null != recv_class)
			{
				Add(recv_class.FileName);
			}
			else
			{
				MPLOG.LogError("NrEffectPreLoad cast error!");
			}
		}

		/// <summary>
		/// List.Contains does an exact, case-sensitive compare, so only identical names count as
		/// duplicates. The first occurrence keeps its position.
		/// </summary>
		public void Add(string a_strInfoList)
		{
			if (_infoList.Contains(a_strInfoList) == false)
			{
				_infoList.Add(a_strInfoList);
			}
		}
		
		public List<string> GetList()
		{
			return _infoList;
		}

	}
}
