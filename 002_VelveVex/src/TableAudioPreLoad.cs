/*
 * Keeps the list of audio file names to preload, one per row of the data file, without duplicates.
 * Names are added through Add or by LoadTXT's own parse, and GetList returns the list.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;


public class NrAudioPreLoad : ISetRow
{
    public string FileName = string.Empty;

    public NrAudioPreLoad() { }

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int index = 0;
        row.GetColumn(index++, ref this.FileName);
    }
}

public class TableAudioPreLoad : NrTSingleton<TableAudioPreLoad>, ITable
{
    public List<string> _infoList = new List<string>();

    private TableAudioPreLoad() { }

    public bool Initialize() { return true; }

    public void Clear()
    {
        this._infoList.Clear();
    }

    public void Add(ValtaNix.ISetRow isr)
    {
        NrAudioPreLoad info = isr as NrAudioPreLoad;
        if (info != null) AddAudioPreLoad(info);
        else Debug.LogError("NrAudioPreLoad cast error!");
    }

    void AddAudioPreLoad(NrAudioPreLoad info)
    {
        // List.Contains is a linear scan, so adding n names costs about n squared comparisons; the
        // first occurrence fixes each name's position.
        if (!this._infoList.Contains(info.FileName))
        {
            this._infoList.Add(info.FileName);
        }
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
            NrAudioPreLoad info = new NrAudioPreLoad();

            info.SetData(row);

            if (!this._infoList.Contains(info.FileName))
            {
                this._infoList.Add(info.FileName);
            }

            // Counts rows read, including names that were already present.
            count++;
        }

        NDebug.Log("audio group count = {0}", count);
    }

    public void LoadTXT(string filePath)
    {
        NDataReader NDataReader = new NDataReader();
        if (MonoPatch.Helper_TxtToGameData(filePath, ref NDataReader))
        {
            CommonParse(NDataReader);
        }

    }

    /// <summary>
    /// Returns the stored list itself, so changes made by the caller alter the table.
    /// </summary>
    public List<string> GetList()
    {
        return _infoList;
    }
}
