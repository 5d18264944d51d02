/*
 * Groups background music file names by BGM type: each row read by NrAudioBgmSet adds its
 * FILE_NAME to the list for its BGM_TYPE, and GetList returns that list.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

public class NrAudioBgmSet : ISetRow
{
    public string BGM_TYPE = string.Empty;
    public string FILE_NAME = string.Empty;

    public NrAudioBgmSet() { }

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int index = 0;
        row.GetColumn(index++, ref this.BGM_TYPE);
        row.GetColumn(index++, ref this.FILE_NAME);
    }
}

public class TableAudioBgmSet : NrTSingleton<TableAudioBgmSet>, ITable
{
    private Dictionary<string, List<string>> _audioBgmSetList = new Dictionary<string, List<string>>();

    TableAudioBgmSet() { }

    public bool Initialize() { return true; }

    public void Clear()
    {
        this._audioBgmSetList.Clear();
    }

    public void Add(ValtaNix.ISetRow isr)
    {
        NrAudioBgmSet info = isr as NrAudioBgmSet;
        if (info != null) AddInfo(info);
        else Debug.LogError("NrAudioBgmSet cast error!");
    }

    void AddInfo(NrAudioBgmSet info)
    {
        if (!this._audioBgmSetList.ContainsKey(info.BGM_TYPE))
        {
            List<string> bgm = new List<string>();

            this._audioBgmSetList.Add(info.BGM_TYPE, bgm);
        }

        // Repeated file names are kept, so the same file can appear more than once in a type's
        // list, in arrival order.
        this._audioBgmSetList[info.BGM_TYPE].Add(info.FILE_NAME);
    }

    /// <summary>
    /// Returns null for an unknown type; otherwise returns the stored list itself, not a copy.
    /// </summary>
    public List<string> GetList(string bgmType)
    {
        if (!_audioBgmSetList.ContainsKey(bgmType))
        {
            return null;
        }

        return _audioBgmSetList[bgmType];
    }
}
