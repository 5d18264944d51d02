/*
 * Loads siege missions and keeps two views of them: a map from Kind to mission, and a map from
 * Condition to Kind kept sorted by Condition. Add(ISetRow) and CommonParse, which LoadTXT reaches,
 * fill both maps in the same way. Clear empties both together. GetValues yields mission kinds in
 * ascending Condition order.
 */
using System;
using UnityEngine; 
using System.Collections.Generic;
using ValtaNix;
using BaseTable;

public class NrSiegeMission : ISetRow
{
	public int Kind;
    public string Type = string.Empty;
	public string TypeParam1 = string.Empty;
	public int TypeParam2;
	public int TypeParam3;
    public string TitleText = string.Empty;
    public string RewardType = string.Empty;
	public int RewardParam1;
	public int RewardParam2;
	public int RewardParam3;

	public string TextGroup = string.Empty;
	public string FirstKey = string.Empty;
	public string CompleteKey = string.Empty;
	public string LangEng = string.Empty;
	public string TargetUIRealm = string.Empty;
	public string TargetUILobby = string.Empty;
	public string TargetBuildingKind = string.Empty;

	public int Condition;

    /// <summary>
    /// Column 1 holds Condition, ahead of Type, so the file's column order differs from the field
    /// order.
    /// </summary>
    public void SetData(NDataReader.Row row)
    {
        row.GetColumn(0, ref this.Kind);
        row.GetColumn(1, ref this.Condition);
        row.GetColumn(2, ref this.Type);
        row.GetColumn(3, ref this.TypeParam1);
        row.GetColumn(4, ref this.TypeParam2);
        row.GetColumn(5, ref this.TypeParam3);
        row.GetColumn(6, ref this.TitleText);
        row.GetColumn(7, ref this.RewardType);
        row.GetColumn(8, ref this.RewardParam1);
        row.GetColumn(9, ref this.RewardParam2);
        row.GetColumn(10, ref this.RewardParam3);
        row.GetColumn(11, ref this.TextGroup);
        row.GetColumn(12, ref this.FirstKey);
        row.GetColumn(13, ref this.CompleteKey);
        row.GetColumn(14, ref this.LangEng);
        row.GetColumn(15, ref this.TargetUIRealm);
        row.GetColumn(16, ref this.TargetUILobby);
        row.GetColumn(17, ref this.TargetBuildingKind);

        // Replaces the title read from column 6 with the text NTextManager returns for TextGroup
        // and LangEng. The result therefore depends on what NTextManager holds at the time the row
        // is parsed.
        TitleText = NTextManager.Instance.GetText(TextGroup, LangEng, string.Empty);
    }
}

public class TableSiegeMission : NrTSingleton<TableSiegeMission>, ITable
{
	private Dictionary<int, NrSiegeMission> _siegeMissionMap = new Dictionary<int, NrSiegeMission>();
	/// <summary>
	/// Maps Condition to Kind. Each Condition may appear only once, because SortedDictionary.Add
	/// throws on a repeated key.
	/// </summary>
	private SortedDictionary<int, int> _siegeMissionKeySorted = new SortedDictionary<int, int>();

	private TableSiegeMission()
	{
	}

	public bool Initialize()
	{
		return true;
	}

    public void Clear()
    {
        _siegeMissionMap.Clear();
        _siegeMissionKeySorted.Clear();
    }

    public void Add(ISetRow isr)
    {
        NrSiegeMission info = isr as NrSiegeMission;
        if (info != null)
        {
            // If the Kind map accepts the row but its Condition is already taken, the second Add
            // throws after the first has already stored the row.
            _siegeMissionMap.Add(info.Kind, info);
            _siegeMissionKeySorted.Add(info.Condition, info.Kind);
        }
        else
            Debug.LogError("NrSiegeMission cast error!");
    }

    private void CommonParse(NDataReader dr)
    {
        if (dr.BeginSection("[Table]") == false)
            return;

        int n = 0;

        foreach (NDataReader.Row row in dr)
        {
            NrSiegeMission info = new NrSiegeMission();

            info.SetData(row);
            ++n;

            // Same two inserts as Add(ISetRow). A repeated Kind or Condition throws out of the
            // parse.
            _siegeMissionMap.Add(info.Kind, info);
            _siegeMissionKeySorted.Add(info.Condition, info.Kind);
        }
    }

    public void LoadTXT(string filepath)
    {
        NDataReader ndataReader = new NDataReader();
        if (MonoPatch.Helper_TxtToGameData(filepath, ref ndataReader) == true)
            CommonParse(ndataReader);
    }

	public NrSiegeMission Get(int kind)
	{
		if (!_siegeMissionMap.ContainsKey(kind))
		{
			return null;
		}

		return _siegeMissionMap[kind];
	}

	public Dictionary<int, NrSiegeMission>.KeyCollection GetKeys()
	{
		return _siegeMissionMap.Keys;
	}

	/// <summary>
	/// For rows (Kind 5, Condition 30) and (Kind 7, Condition 10), the values come out as 7 then 5.
	/// </summary>
	public SortedDictionary<int, int>.ValueCollection GetValues()
	{
		return _siegeMissionKeySorted.Values;
	}
}
