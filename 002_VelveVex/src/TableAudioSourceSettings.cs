/*
 * Maps an audio path, lowercased, to per-source settings: random volume and pitch ranges, a custom
 * distance range and a priority. Rows come through Add or through LoadTXT's own parse, and a later
 * row for the same path replaces the earlier one. Get looks a path up exactly as given.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

public class NrAudioSourceSettings : ISetRow
{
    public string Path = string.Empty;
    public byte UseRandomVolume = 0;
    public float MinVolume = 0f;
    public float MaxVolume = 0f;
    public byte UseRandomPitch = 0;
    public float MinPitch = 0f;
    public float MaxPitch = 0f;
    public byte UseCustomDistance = 0;
    public float MinDistance = 0f;
    public float MaxDistance = 0f;
    /// <summary>
    /// Priority starts at 128 before SetData reads column 10.
    /// </summary>
    public int Priority = 128;

    public NrAudioSourceSettings() { }

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        row.GetColumn(0, ref this.Path);
        row.GetColumn(1, ref this.UseRandomVolume);
        row.GetColumn(2, ref this.MinVolume);
        row.GetColumn(3, ref this.MaxVolume);
        row.GetColumn(4, ref this.UseRandomPitch);
        row.GetColumn(5, ref this.MinPitch);
        row.GetColumn(6, ref this.MaxPitch);
        row.GetColumn(7, ref this.UseCustomDistance);
        row.GetColumn(8, ref this.MinDistance);
        row.GetColumn(9, ref this.MaxDistance);
        row.GetColumn(10, ref this.Priority);
    }
}

public class TableAudioSourceSettings : NrTSingleton<TableAudioSourceSettings>, ITable
{
    public Dictionary<string, NrAudioSourceSettings> _infoList = new Dictionary<string, NrAudioSourceSettings>();

    private TableAudioSourceSettings() { }

    public bool Initialize() { return true; }

    public void Clear()
    {
        this._infoList.Clear();
    }

    public void Add(ValtaNix.ISetRow isr)
    {
        NrAudioSourceSettings info = isr as NrAudioSourceSettings;
        if (info != null) AddAudioSourceSettings(info);
        else Debug.LogError("NrAudioSourceSettings cast error!");
    }

    /// <summary>
    /// Last write wins: an existing entry for the same lowercased path is removed before the new
    /// one is added, so "Sfx/Hit" and "sfx/hit" end up as one entry.
    /// </summary>
    void AddAudioSourceSettings(NrAudioSourceSettings info)
    {
        if (this._infoList.ContainsKey(info.Path.ToLower()))
            this._infoList.Remove(info.Path.ToLower());

        this._infoList.Add(info.Path.ToLower(), info);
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
            NrAudioSourceSettings info = new NrAudioSourceSettings();
            
            info.SetData(row);

            if (this._infoList.ContainsKey(info.Path.ToLower()))
                this._infoList.Remove(info.Path.ToLower());

            this._infoList.Add(info.Path.ToLower(), info);
            
            // Counts every row, including ones that replaced an earlier entry.
            count++;
        }
        NDebug.Log("audio source settings count = {0}", count);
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
    /// Keys are stored in lowercase, so a path with any uppercase letter is not found and null is
    /// returned; callers need to lowercase it first.
    /// </summary>
    public NrAudioSourceSettings Get(string path)
    {
        if (!_infoList.ContainsKey(path))
        {
            return null;
        }

        return _infoList[path];
    }
}
