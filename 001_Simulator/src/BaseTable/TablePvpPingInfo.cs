/*
 * Loads ping thresholds and ping display colours from one data file with two sections. UserParse
 * reads the [CommonValue] section as colour rows into the singleton. It reads the [Table] section
 * through the supplied constructor and table. Lookups then find a ping entry by kind or by
 * comparing a measured ping against each entry's min_speed_ping.
 */
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;

namespace BaseTable
{
	public class NrPvpPingInfo : ISetRow
	{
		public const int MAX_SIZE_PING = 5;
		public int 	pingkind;

		public int   min_speed_ping;
		/// <summary>
		/// MAX_SIZE_PING colour values, read from columns 2 to 6 after the kind and threshold.
		/// </summary>
		public int[] colorvalue = new int[MAX_SIZE_PING];

		public NrPvpPingInfo()
		{}

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int index = 0;
			row.GetColumn(index++	, out pingkind);		
			row.GetColumn(index++	, out min_speed_ping);

			for (int i=0; i<MAX_SIZE_PING; ++i)
				row.GetColumn(index++, out colorvalue[i]);
		}
	}

	public class PvpPingColorInfo
	{
		public int CKind;
		public string CType;
		public float R;
		public float G;
		public float B;
		public float A;

		public PvpPingColorInfo() { }

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int index = 0;
			row.GetColumn(index++, out CKind);
			row.GetColumn(index++, out CType);
			row.GetColumn(index++, out R);
			row.GetColumn(index++, out G);
			row.GetColumn(index++, out B);
			row.GetColumn(index++, out A);
		}
	}
	
	public class TablePvpPingInfo : NrTSingleton<TablePvpPingInfo>,ITable
	{
		private Dictionary<int , NrPvpPingInfo> dic_PingInfo = new Dictionary<int, NrPvpPingInfo>();
		private Dictionary<int, PvpPingColorInfo> dic_ColorInfo = new Dictionary<int, PvpPingColorInfo>();

		private TablePvpPingInfo() {}

		/// <summary>
		/// Colour rows go to the singleton instance, not to the table argument. Ping rows go to the
		/// argument. A missing section is skipped, and the method still returns true.
		/// </summary>
		public static new bool UserParse(ValtaNix.NDataReader dr, ITable table, NDataGenericLoader.DataCtor ctor)
		{
			if (dr.BeginSection("[CommonValue]"))
			{
				foreach (NDataReader.Row row in dr)
				{
					PvpPingColorInfo Info = new PvpPingColorInfo();
					Info.SetData(row);
					NrTSingleton<TablePvpPingInfo>.Instance.Add_ColorInfo(Info);
				}
			}
			if (dr.BeginSection("[Table]"))
			{
				foreach (NDataReader.Row row in dr)
				{
					ISetRow ifo = ctor();
					ifo.SetData(row);
					table.Add(ifo);
				}
			}
			return true;
		}

		public bool Initialize()
		{
			return true;
		}
		
		public void Clear()
		{
			dic_PingInfo.Clear();
			dic_ColorInfo.Clear();
		}
		
		/// <summary>
		/// Clears only the ping entries. Colour entries stay until Clear.
		/// </summary>
		public void Release()
		{
			dic_PingInfo.Clear();
		}
		
		public void Add(ISetRow isr)
		{
			NrPvpPingInfo row = isr as NrPvpPingInfo;
			
			if(row != null)
			{
				Add(row.pingkind , row);
			}
			else
			{
				MPLOG.LogError("NrPvpPing cast error!");	
			}
		}

		public void Add_ColorInfo(PvpPingColorInfo ColorInfo)
		{
			if (ColorInfo != null)
			{
				Add_ColorInfo(ColorInfo.CKind, ColorInfo);
			}
			else
			{
				MPLOG.LogError("NrPvPPingColorInfo cast error!");
			}
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated kind, so kinds must be unique within each section.
		/// The same holds for Add_ColorInfo.
		/// </summary>
		public void Add(int kind, NrPvpPingInfo info)
		{
			dic_PingInfo.Add(kind , info);
		}

		public void Add_ColorInfo(int kind, PvpPingColorInfo info)
		{
			dic_ColorInfo.Add(kind, info);
		}
		
		public NrPvpPingInfo Get(int kind)
		{
			if(dic_PingInfo.ContainsKey(kind))
			{
				return dic_PingInfo[kind];
			}

			return null;
		}
		
		/// <summary>
		/// Walks entries in dictionary enumeration order and returns the first whose min_speed_ping
		/// is greater than the ping. For example, with thresholds 100 and 200 loaded in that order,
		/// a ping of 150 gives the 200 entry and a ping of 250 gives null.
		/// </summary>
		public NrPvpPingInfo GetFromPing(long a_nPing)
		{
			foreach (KeyValuePair<int, NrPvpPingInfo> Info in dic_PingInfo)
			{
				if (a_nPing < Info.Value.min_speed_ping)
					return Info.Value;
			}

			return null;
		}

		public PvpPingColorInfo GetColorInfo(int kind)
		{
			if (dic_ColorInfo.ContainsKey(kind))
			{
				return dic_ColorInfo[kind];
			}

			return null;
		}
	}
} 
