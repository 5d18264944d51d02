/*
 * Loads random siege missions into a map from Kind to mission and into a second map that groups
 * them by Condition, sorted by Condition. Add(ISetRow) and CommonParse, which LoadTXT reaches,
 * apply the same steps. Unlike TableSiegeMission, any number of missions may share a Condition.
 * Clear empties both maps together.
 */
using System;
using UnityEngine; 
using System.Collections.Generic;
using BaseTable;
using ValtaNix;

public class NrSiegeRandomMission : ISetRow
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
	public string TitleKey = string.Empty;
	public string TargetUIRealm = string.Empty;
	public string TargetUILobby = string.Empty;
	public string TargetBuildingKind = string.Empty;

	public int Condition;

    /// <summary>
    /// Uses the same eighteen-column layout as NrSiegeMission, with Condition in column 1. It keeps
    /// the column 6 title as read and stores column 14 in TitleKey, without looking up any text.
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
        row.GetColumn(14, ref this.TitleKey);
        row.GetColumn(15, ref this.TargetUIRealm);
        row.GetColumn(16, ref this.TargetUILobby);
        row.GetColumn(17, ref this.TargetBuildingKind);
    }
}

public class TableSiegeRandomMission : NrTSingleton<TableSiegeRandomMission>, ITable
{
	private Dictionary<int, NrSiegeRandomMission> _siegeRandomMissionMap = new Dictionary<int, NrSiegeRandomMission>();
	/// <summary>
	/// Each Condition maps to the missions that have it, keyed by Kind. Rows (Kind 1, Condition
	/// 20), (Kind 2, Condition 10) and (Kind 3, Condition 20) give {10: {2}, 20: {1, 3}}.
	/// </summary>
	private SortedDictionary<int, Dictionary<int, NrSiegeRandomMission>> _siegeRandomMissionKeySorted = new SortedDictionary<int, Dictionary<int, NrSiegeRandomMission>>();

	private TableSiegeRandomMission()
	{
	}

	public bool Initialize()
	{
		return true;
	}

    public void Clear()
    {
        _siegeRandomMissionMap.Clear();
        _siegeRandomMissionKeySorted.Clear();
    }

    public void Add(ISetRow isr)
    {
        NrSiegeRandomMission info = isr as NrSiegeRandomMission;
        if (info != null)
        {
            // Throws on a repeated Kind before either grouping step runs, so a duplicate Kind
            // never reaches the grouped map.
            _siegeRandomMissionMap.Add(info.Kind, info);
            // Creates the inner group the first time a Condition is seen.
            if (!_siegeRandomMissionKeySorted.ContainsKey(info.Condition))
            {
                Dictionary<int, NrSiegeRandomMission> dic = new Dictionary<int, NrSiegeRandomMission>();
                _siegeRandomMissionKeySorted.Add(info.Condition, dic);
            }

            if (!_siegeRandomMissionKeySorted[info.Condition].ContainsKey(info.Kind))
            {
                _siegeRandomMissionKeySorted[info.Condition].Add(info.Kind, info);
            }
        }
        else
            Debug.LogError("NrSiegeRandomMission cast error");
    }

    private void CommonParse(NDataReader dr)
    {
        if (dr.BeginSection("[Table]") == false)
            return;

        int n = 0;

        foreach (NDataReader.Row row in dr)
        {
            NrSiegeRandomMission info = new NrSiegeRandomMission();

            info.SetData(row);
            ++n;

            // Same steps as Add(ISetRow). A repeated Kind throws here and the exception leaves the
            // parse.
            _siegeRandomMissionMap.Add(info.Kind, info);
            if (!_siegeRandomMissionKeySorted.ContainsKey(info.Condition))
            {
                Dictionary<int, NrSiegeRandomMission> dic = new Dictionary<int, NrSiegeRandomMission>();
                _siegeRandomMissionKeySorted.Add(info.Condition, dic);
            }

            if (!_siegeRandomMissionKeySorted[info.Condition].ContainsKey(info.Kind))
            {
                _siegeRandomMissionKeySorted[info.Condition].Add(info.Kind, info);
            }
        }
    }

    public void LoadTXT(string filepath)
    {
        NDataReader ndataReader = new NDataReader();
        if (MonoPatch.Helper_TxtToGameData(filepath, ref ndataReader) == true)
            CommonParse(ndataReader);
    }

	public NrSiegeRandomMission Get(int kind)
	{
		if (!_siegeRandomMissionMap.ContainsKey(kind))
		{
			// Returns null for an unknown Kind.
			return null;
		}

		return _siegeRandomMissionMap[kind];
	}

	public Dictionary<int, NrSiegeRandomMission>.KeyCollection GetKeys()
	{
		return _siegeRandomMissionMap.Keys;
	}
}
