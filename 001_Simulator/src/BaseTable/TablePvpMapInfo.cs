/*
 * Loads PvP map rows and keys them by map kind in a singleton table. NrPvpMapInfo.SetData reads
 * each row's columns in a fixed order. TablePvpMapInfo.Add stores the row under its mapkind. The
 * lookups read the dictionary by key or scan its values.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;


namespace BaseTable
{
	public class NrPvpMapInfo : ISetRow
	{
		public int 	index;
		public int 	mapkind;
		public int 	maptype;
		
		public int 	startgold;
		
		public string title_type = string.Empty;
		public int   	title_idx;
		public string explain_type= string.Empty;
		public int   	explain_idx;
		public string size_type= string.Empty;
		public int   	size_idx;

		public string minimap= string.Empty;
		public string image= string.Empty;
		public string weather= string.Empty;
		public string buffObject = string.Empty;

		public int maxroomuser;			// 맵 종류별 참가인원

		public int rank_min_mmr;		// 랭크매치 허용 트로피 min값
		public int rank_max_mmr;		// 랭크매치 허용 트로피 max값
		public int rank_use_rate;		// 랭크전 사용 비율

		public int   	open_tutorial_kind;			// 오픈 튜토리얼
		public int   	close_tutorial_kind;			// 종료 튜토리얼
		public int 	is_tutorial;					// 튜토리얼 전용 맵여부
		
		public NrPvpMapInfo()
		{
			
		}

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int param = 0;
			row.GetColumn(param++, out index);			// 인덱스
			row.GetColumn(param++, out mapkind);		// 맵 종류
			row.GetColumn(param++, out maptype);		// 맵 타입
			row.GetColumn(param++, out startgold);		// 맵 시작 골드
			row.GetColumn(param++, out title_type);     // 다국어 타입
			row.GetColumn(param++, out title_idx);      // 다국어 인덱스
			row.GetColumn(param++, out explain_type);   // 다국어 타입
			row.GetColumn(param++, out explain_idx);    // 다국어 인덱스
			row.GetColumn(param++, out size_type);      // 다국어 타입
			row.GetColumn(param++, out size_idx);       // 다국어 인덱스
			// The image column comes before minimap, the reverse of the field order. Both lines
			// must stay in this order to match the table.
			row.GetColumn(param++, out image);	// 이미지이름
			row.GetColumn(param++, out minimap);	// 미니맵 이미지 파일
			row.GetColumn(param++, out weather);		// 날씨
			row.GetColumn(param++, out buffObject);		// 버프 오브젝트 파일
			row.GetColumn(param++, out maxroomuser);	// 맵 종류별 참가인원
			row.GetColumn(param++, out rank_min_mmr);	// 랭크전 허용 트로피 min값
			row.GetColumn(param++, out rank_max_mmr);	// 랭크전 허용 트로피 max값
			row.GetColumn(param++, out rank_use_rate);	// 랭크전 사용 비율
			row.GetColumn(param++ , out open_tutorial_kind);
			row.GetColumn(param++ , out close_tutorial_kind);
			row.GetColumn(param++ , out is_tutorial);
		}
	}
	
	public class TablePvpMapInfo : NrTSingleton<TablePvpMapInfo>,ITable
	{
		public Dictionary<int , NrPvpMapInfo> pvpmapinfotable = new Dictionary<int, NrPvpMapInfo>();


		private TablePvpMapInfo() {}

		public Dictionary<int , NrPvpMapInfo> PvpMapInfoTable{
		get{
				return pvpmapinfotable;
		}
		}

		public Dictionary<int , NrPvpMapInfo>.KeyCollection GetList()
		{
			return PvpMapInfoTable.Keys;
		}

		public bool Initialize()
		{
			return true;
		}
		public void Clear()
		{
			pvpmapinfotable.Clear();
		}
		public void Add(ISetRow isr)
		{
			NrPvpMapInfo row = isr as NrPvpMapInfo;
			if(row != null)
			{
				AddMapInfo(row.mapkind , row);
			}
			else
			{
				MPLOG.LogError("NrBuildingInfo cast error!");	
			}
		}
		/// <summary>
		/// A later row with the same mapkind replaces the earlier one instead of throwing.
		/// </summary>
		public void AddMapInfo(int mapkind , NrPvpMapInfo info)
		{
			if(!PvpMapInfoTable.ContainsKey(mapkind))
			{
				PvpMapInfoTable.Add(mapkind , info);
			}
			
			PvpMapInfoTable[mapkind] = info;
		}
		
		/// <summary>
		/// Logs a warning and returns null for an unknown map kind.
		/// </summary>
		public NrPvpMapInfo Get(int mapkind)
		{
			if(!PvpMapInfoTable.ContainsKey(mapkind))
			{
				MPLOG.LogWarning("PvpMapInfoTable.ContainsKey(mapkind) == false");
				return null;
			}
			
			return PvpMapInfoTable[mapkind];
		}


		public int GetTotalCnt()
		{
			return PvpMapInfoTable.Count;
		}

		/// <summary>
		/// Counts maps whose maptype equals a_nType with a full scan. It returns 0 when none match.
		/// </summary>
		public int GetMapDataCnt(int a_nType)
		{
			int nRetCount = 0;
			foreach(NrPvpMapInfo kMap in PvpMapInfoTable.Values)
			{
				if(kMap.maptype == a_nType)	nRetCount++;
			}
			return nRetCount;
		}


		/// <summary>
		/// index is a field of the row, not the dictionary key, so this is a linear search. It
		/// returns the first match in enumeration order, or null.
		/// </summary>
		public NrPvpMapInfo GetFromIndex(int index)
		{
			foreach(NrPvpMapInfo info in PvpMapInfoTable.Values)
			{
				if(index == info.index)
				{
					return info;
				}
			}

			return null;
		}
	}
}
