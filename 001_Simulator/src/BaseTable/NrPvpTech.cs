/*
 * Defines one research row for the PvP tables and turns its text columns into typed data. SetData
 * reads a fixed run of columns in table order. It passes the cost-subtype column to
 * SetCostSubType. It then reads PARAM_LENGTH pairs of effect type and value, converting each type
 * name with GetParamType. Callers read the public fields directly once SetData has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class NrPvpTech : ISetRow
	{
		public int techKind;
		public int techCode;
		public string techName;
		public int sort;
		public string nameLangType;
		public int nameLangIdx;
		public string explainLangType;
		public int explainLangIdx;
		public string imageName;
		public int Nation;
		public int techLv;
		public int require_building_kind;
		public string require_building_code;
		public string require_building_name;
		public int require_enable_building_kind;
		public int require_tech_kind;
		public int choiceTech;
		public int first_open;         // 시작하자마자 연구 할수있는것의 여부        
		public int next_tech_kind;
		public int upgrade_common;
		public int upgrade_amount;
		public float upgrade_time;
		public string costType;	 // 연구에 필요한 타입
		/// <summary>
		/// Raw column text, kept only so that SetCostSubType can turn it into costSubTypeList
		/// entries.
		/// </summary>
		private string costSubTypeStr;
		public struct CostSubType
		{
			public eCostSubType type;
			public string value;
		}
		public List<CostSubType> costSubTypeList = new List<CostSubType>();	// 연구비용 부가 타입

		/// <summary>
		/// Number of effect type/value pairs in a row. It sizes both param arrays and the read loop
		/// in SetData.
		/// </summary>
		public const int PARAM_LENGTH = 4;
		public enum eParamType
		{
			NONE = 0,
			ENABLE_UNIT,
			ENABLE_,
			CHANGE_BUILDING,
			CHANGE_UNIT,
			CHANGE_,
			STATUS_AP,	// 공격력 +
			STATUS_HP,	// 생명력 +
			STATUS_AP_PER,	// 공격력 +%
			STATUS_HP_PER,	// 생명력 +%
			STATUS_RANGE_MAX,	// 사거리 최대 +
			STATUS_RANGE_MIN,	// 사거리 최소 +
			STATUS_SPEED_MOVE,	// 이동속도 +
			STATUS_SPEED_ATTACK,	// 공격속도 +
			STATUS_,
			GATHER_UP,
			GATHER_DOUBLE,
			GATHER_,
			MAKE_UNIT,
			MAKE_LINK_UNIT,
			MAKE_,
			MAX,
		}

		public enum eCostSubType
		{
			NONE,
			COOL_DIE,
		}

		/// <summary>
		/// Holds parallel arrays: param_type[i] pairs with param_value[i], and unused slots hold
		/// NONE.
		/// </summary>
		public eParamType[] param_type = new eParamType[PARAM_LENGTH];
		public string[] param_value = new string[PARAM_LENGTH];
		
		public NrPvpTech()
		{
			
		}

		/// <summary>
		/// Columns are read in the table's layout, not in field declaration order: next_tech_kind
		/// (column 16) comes before choiceTech (17). Moving a line shifts every later column.
		/// </summary>
		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int param = 0;
			row.GetColumn(param++, out techKind);				// 인덱스
			row.GetColumn(param++, out techCode);
			row.GetColumn(param++, out techName);
			row.GetColumn(param++, out sort);					// 정렬순서
			row.GetColumn(param++, out nameLangType);
			row.GetColumn(param++, out nameLangIdx);
			row.GetColumn(param++, out explainLangType);
			row.GetColumn(param++, out explainLangIdx);
			row.GetColumn(param++, out imageName);
			row.GetColumn(param++, out Nation);
			row.GetColumn(param++, out techLv);
			row.GetColumn(param++, out require_building_kind);
			row.GetColumn(param++, out require_building_code);
			row.GetColumn(param++, out require_building_name);
			row.GetColumn(param++, out require_enable_building_kind);
			row.GetColumn(param++, out require_tech_kind);
			row.GetColumn(param++, out next_tech_kind);
			row.GetColumn(param++, out choiceTech);
			row.GetColumn(param++, out first_open);
			row.GetColumn(param++, out upgrade_common);
			row.GetColumn(param++, out upgrade_amount);
			row.GetColumn(param++, out upgrade_time);
			row.GetColumn(param++, out costType);
			row.GetColumn(param++, out costSubTypeStr);
			// costSubTypeList is only appended to here, so entries add up if SetData runs more
			// than once on the same object.
			SetCostSubType(costSubTypeStr);

			// Columns 0 to 23 are used above, so slot i reads its type from column 24+2i and its
			// value from 25+2i. For example, slot 3 reads columns 30 and 31.
			for(int i = 0; i < PARAM_LENGTH; ++i)
			{
				string type;
				row.GetColumn(param++, out type);
				param_type[i] = GetParamType(type);
				row.GetColumn(param++, out param_value[i]);
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive, so "status_ap" gives NONE. Unknown text also falls
		/// back to NONE. The enum's trailing-underscore members and MAX are never returned from
		/// here.
		/// </summary>
		public static eParamType GetParamType(string param)
		{
			if ( param == "NONE" ) return eParamType.NONE;
			if ( param == "ENABLE_UNIT" ) return eParamType.ENABLE_UNIT;
			if ( param == "CHANGE_BUILDING" ) return eParamType.CHANGE_BUILDING;
			if ( param == "CHANGE_UNIT" ) return eParamType.CHANGE_UNIT;
			if ( param == "STATUS_AP_PER" ) return eParamType.STATUS_AP_PER;
			if ( param == "STATUS_HP_PER" ) return eParamType.STATUS_HP_PER;
			if ( param == "STATUS_AP" ) return eParamType.STATUS_AP;
			if ( param == "STATUS_HP" ) return eParamType.STATUS_HP;
			if ( param == "STATUS_RANGE_MAX" ) return eParamType.STATUS_RANGE_MAX;
			if ( param == "STATUS_RANGE_MIN" ) return eParamType.STATUS_RANGE_MIN;
			if ( param == "STATUS_SPEED_MOVE" ) return eParamType.STATUS_SPEED_MOVE;
			if ( param == "STATUS_SPEED_ATTACK" ) return eParamType.STATUS_SPEED_ATTACK;
			if ( param == "GATHER_UP" ) return eParamType.GATHER_UP;
			if ( param == "GATHER_DOUBLE" ) return eParamType.GATHER_DOUBLE;
			if ( param == "MAKE_UNIT" ) return eParamType.MAKE_UNIT;
			if ( param == "MAKE_LINK_UNIT" ) return eParamType.MAKE_LINK_UNIT;
			return eParamType.NONE;
		}

		public void SetCostSubType(string param)
		{
			// Segments are separated by ';'. "0" and "NONE" add a NONE entry with a null value.
			// Any segment containing COOL_DIE adds a COOL_DIE entry whose value has the
			// "COOL_DIE/" prefix removed. Any other segment is dropped. For example,
			// "COOL_DIE/5;NONE" gives [COOL_DIE "5", NONE null], and an empty string adds nothing.
			string[] splitstr = param.Split(';');
			for(int i = 0; i < splitstr.Length; ++i)
			{
				CostSubType costSubType = new CostSubType();
				if(splitstr[i] == "0" || splitstr[i] == "NONE")
				{
					costSubType.type = eCostSubType.NONE;
					costSubTypeList.Add(costSubType);
				}
				else if(splitstr[i].Contains("COOL_DIE"))
				{
					costSubType.type = eCostSubType.COOL_DIE;
					costSubType.value = splitstr[i].Replace("COOL_DIE/", string.Empty);
					costSubTypeList.Add(costSubType);
				}
			}
		}
	}
}
