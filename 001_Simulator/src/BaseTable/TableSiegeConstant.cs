/*
 * Loads siege constant rows, each of which is a LIMIT_TYPE name followed by five float parameters
 * and one string parameter. The rows are stored and looked up by that name. Add receives rows from
 * the generic loader, and CommonParse reads a [Table] section directly into the same dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
	public class NrSiegeConstant : ISetRow
	{
		public string LIMIT_TYPE = string.Empty;
		/// <summary>
		/// Sized for exactly five parameters, which SetData fills from columns 1 to 5.
		/// </summary>
		public float[] PARAM = new float[5];
		public string PARAM_STRING = string.Empty;

		public NrSiegeConstant()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			// Reads fixed column indices rather than a running counter, so column 6 must always be
			// the string parameter.
			row.GetColumn(0, out LIMIT_TYPE);
			row.GetColumn(1, out PARAM[0]);
			row.GetColumn(2, out PARAM[1]);
			row.GetColumn(3, out PARAM[2]);
			row.GetColumn(4, out PARAM[3]);
			row.GetColumn(5, out PARAM[4]);
			row.GetColumn(6, out PARAM_STRING);
		}
	}

	public class TableSiegeConstant : NrTSingleton<TableSiegeConstant>, ITable
	{
		Dictionary<string, NrSiegeConstant>	_siegeConstants = new Dictionary<string, NrSiegeConstant>();

		private TableSiegeConstant()
		{

		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			_siegeConstants.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrSiegeConstant info = isr as NrSiegeConstant;
			if (info != null)
			{
				// LIMIT_TYPE must be unique; a repeated name makes Dictionary.Add throw.
				_siegeConstants.Add(info.LIMIT_TYPE, info);
			}
			else
			{
				Debug.LogError("NrSiegeConstant cast error!");
			}
		}

		void CommonParse(NDataReader dr)
		{
			// Does nothing unless the reader can begin the [Table] section.
			if (!dr.BeginSection("[Table]"))
				return;

			int cnt = 0;
			foreach (NDataReader.Row l in dr)
			{
				NrSiegeConstant data = new NrSiegeConstant();
				data.SetData(l);
				++cnt;
				// Bypasses Add, so the same duplicate-name rule applies without the cast check.
				_siegeConstants.Add(data.LIMIT_TYPE, data);
			}
		}
		public NrSiegeConstant Get(string key)
		{
			if (!_siegeConstants.ContainsKey(key))
				return null;
			return _siegeConstants[key];
		}

		public Dictionary<string, NrSiegeConstant>.KeyCollection GetKeys()
		{
			return _siegeConstants.Keys;
		}
	}
}
