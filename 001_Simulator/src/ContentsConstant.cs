/*
 * Loads rows that tie a check index to a condition and a text, keyed by check_idx.
 * NrContentsConstant.SetData reads columns 0 to 5 and then derives condition from the
 * condition_flag_type string, so the enum is set only after SetData. TableContentsConstant stores
 * each row in a dictionary. Get returns null for a missing index, while GetList exposes the live
 * dictionary.
 */
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

public class NrContentsConstant : ISetRow
{
    public enum eConditionType
    {
        TUTO_STATUS = 0,
        QUEST_CLEAR = 1,
    }

    public int check_idx;
    public string comment;
    public string condition_flag_type;
    /// <summary>
    /// quest_num is kept as text; nothing here parses it.
    /// </summary>
    public string quest_num;
    public string text_type;
    public int text_idx;

    public NrContentsConstant.eConditionType condition;

	public NrContentsConstant()
    {
    }

	public void SetData(NDataReader.Row row)
	{
        int iNumber = 0;

        row.GetColumn(iNumber++, out check_idx);
        row.GetColumn(iNumber++, out comment);
        row.GetColumn(iNumber++, out condition_flag_type);
        row.GetColumn(iNumber++, out quest_num);
        row.GetColumn(iNumber++, out text_type);
        row.GetColumn(iNumber++, out text_idx);

        SetCondition();
    }

    /// <summary>
    /// Comparison is exact and case-sensitive. Any other string leaves condition at its default of
    /// 0, which reads as TUTO_STATUS.
    /// </summary>
    private void SetCondition()
    {
        if (condition_flag_type == "TUTO_STATUS")
        {
            condition = NrContentsConstant.eConditionType.TUTO_STATUS;
        }
        else if (condition_flag_type == "QUEST_CLEAR")
        {
            condition = NrContentsConstant.eConditionType.QUEST_CLEAR;
        }
    }
}

public class TableContentsConstant : NrTSingleton<TableContentsConstant>, ITable
{
    public Dictionary<int, NrContentsConstant> dic_ConstantContents = new Dictionary<int, NrContentsConstant>();
	
	private TableContentsConstant()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
        dic_ConstantContents.Clear();
	}

	public void Add(ISetRow isr)
	{
        NrContentsConstant info = isr as NrContentsConstant;
		if (null != info)
		{
            // A repeated check_idx makes Dictionary.Add throw ArgumentException.
            dic_ConstantContents.Add(info.check_idx, info);
		}
		else
		{
            Debug.LogError("NrPvPLevelUp cast error!");
			return;
		}
	}

    public Dictionary<int, NrContentsConstant> GetList()
	{
        return dic_ConstantContents;
	}
		
	public NrContentsConstant Get(int GuidIdx)
	{
        if (dic_ConstantContents.ContainsKey(GuidIdx))
		{
			return dic_ConstantContents[GuidIdx];
		}

		return null;
	}
}
