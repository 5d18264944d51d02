/*
 * Groups sound entries by group name, each with its sound name, start time and loop flag. Rows
 * arrive either through Add or through LoadTXT, whose parse does the same grouping itself, and
 * GetList hands back a group's list.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

public class NrAudioGroup : ISetRow
{
    public string GroupName = string.Empty;
    public string SoundName = string.Empty;
    public float StartTime = 0f;
    public byte Loop = 0;

    public NrAudioGroup() { }

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        // Columns are read by fixed position 0 to 3, so the file must keep this order.
        row.GetColumn(0, ref this.GroupName);
        row.GetColumn(1, ref this.SoundName);
        row.GetColumn(2, ref this.StartTime);
        row.GetColumn(3, ref this.Loop); 
    }
}

public class TableAudioGroup : NrTSingleton<TableAudioGroup>, ITable
{
    /// <summary>
    /// Public, so callers can reach the map directly; each list keeps rows in the order they were
    /// added, duplicates included.
    /// </summary>
    public Dictionary<string, List<NrAudioGroup>> _infoList = new Dictionary<string, List<NrAudioGroup>>();

    private TableAudioGroup() { }

    public bool Initialize() { return true; }

    public void Clear()
    {
        this._infoList.Clear();
    }

    public void Add(ValtaNix.ISetRow isr)
    {
        NrAudioGroup info = isr as NrAudioGroup;
        if (info != null) AddAudioGroup(info);
        else Debug.LogError("NrAudioGroup cast error!");
    }

    void AddAudioGroup(NrAudioGroup info)
    {
        if (!this._infoList.ContainsKey(info.GroupName))
        {
            this._infoList.Add(info.GroupName, new List<NrAudioGroup>());
        }

        this._infoList[info.GroupName].Add(info);

    }

    void CommonParse(ValtaNix.NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        int count = 0;
        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            NrAudioGroup info = new NrAudioGroup();

            info.SetData(row);

            if (!this._infoList.ContainsKey(info.GroupName))
            {
                this._infoList.Add(info.GroupName, new List<NrAudioGroup>());
            }

            this._infoList[info.GroupName].Add(info);

            count++;
        }
        NDebug.Log("audio group count = {0}", count);
    }

    /// <summary>
    /// Nothing is parsed when the file could not be turned into reader data.
    /// </summary>
    public void LoadTXT(string filePath)
    {
        NDataReader NDataReader = new NDataReader();
        if (MonoPatch.Helper_TxtToGameData(filePath, ref NDataReader))
        {
            CommonParse(NDataReader);
        }

    }

    /// <summary>
    /// Returns null for an unknown group name; matching is exact and case-sensitive, since the
    /// dictionary uses the default string comparer.
    /// </summary>
    public List<NrAudioGroup> GetList(string groupName)
    {
        if (!_infoList.ContainsKey(groupName))
        {
            return null;
        }

        return _infoList[groupName];
    }
}
