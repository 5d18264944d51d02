/*
 * Loads system notification definitions keyed by notify kind and converts raw text columns into
 * ready-to-use values. SetData maps "none" markers to empty values, builds an atlas path, parses
 * the sub text index and picks a message color. Rows enter through Add or LoadTXT, and both paths
 * end in AddNotifySystemInfo. Get looks up one entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ValtaNix;

public class NrNotifySystemInfo : ISetRow
{
    public int Notify_Kind;
    public string atlas_name = string.Empty;
    public string sprite_name = string.Empty;
    public string Main_text_type = string.Empty;
    public int Main_text_idx;
    public string Sub_text_type = string.Empty;
    public int Sub_text_idx;
    public GameDef.eSYSTEM_MESSAGE_TYPE color;
    public string sfx = string.Empty;
    public int time_viewing;

    public NrNotifySystemInfo() { }
    public void SetData(NDataReader.Row row)
    {
        int i = 0;
        string atlas_text = string.Empty;
        string sprite_text = string.Empty;
        string Sub_text_temp = string.Empty;
        string Text_color = string.Empty;

        row.GetColumn(i++, ref Notify_Kind);
        row.GetColumn(i++, ref atlas_text);
        row.GetColumn(i++, ref sprite_text);
        // Columns 3 and 6 are skipped. The sub text index is read as text from column 8 so that
        // "none" can be recognised.
        ++i;
        row.GetColumn(i++, ref Main_text_type);
        row.GetColumn(i++, ref Main_text_idx);
        ++i;
        row.GetColumn(i++, ref Sub_text_type);
        row.GetColumn(i++, ref Sub_text_temp);
        row.GetColumn(i++, ref Text_color);
        row.GetColumn(i++, ref sfx);
        row.GetColumn(i++, ref time_viewing);

        // The "none" test ignores case and also clears the atlas, so a row with sprite "None" has
        // no atlas even when column 1 names one. Otherwise an atlas of "Common" becomes
        // "ArtResources/UI/Atlas/Common".
        if (sprite_text.ToLower() == "none")
        {
            atlas_name = string.Empty;
            sprite_name = string.Empty;
        }
        else
        {
            atlas_name = string.Format("ArtResources/UI/Atlas/{0}", atlas_text);
            sprite_name = sprite_text;
        }

        if (Sub_text_temp.ToLower() == "none")
        {
            Sub_text_type = string.Empty;
            Sub_text_idx = 0;
        }
        else
        {
            // int.Parse throws FormatException for any text that is neither "none" nor an integer,
            // and that stops the load.
            Sub_text_idx = int.Parse(Sub_text_temp);
        }

        // Color words are matched ignoring case. Unknown words, including empty text, fall back to
        // the normal color.
        if (Text_color.ToLower() == "notice")
            color = GameDef.eSYSTEM_MESSAGE_TYPE.eSYSTEM_MESSAGE_TYPE_YELLOW;
        else if (Text_color.ToLower() == "bluesky")
            color = GameDef.eSYSTEM_MESSAGE_TYPE.eSYSTEM_MESSAGE_TYPE_SKY_BLUE;
        else if (Text_color.ToLower() == "white")
            color = GameDef.eSYSTEM_MESSAGE_TYPE.eSYSTEM_MESSAGE_TYPE_WHITE;
        else
            color = GameDef.eSYSTEM_MESSAGE_TYPE.eSYSTEM_MESSAGE_TYPE_NORMAL;

        if (sfx.ToLower() == "none")
            sfx = string.Empty;
    }
}


public class TableNotifySystemInfo : NrTSingleton<TableNotifySystemInfo>, ITable
{
    private Dictionary<int, NrNotifySystemInfo> m_notifySystemTable = new Dictionary<int, NrNotifySystemInfo>();//notify_kind, NrNotifySystemInfo;

    TableNotifySystemInfo()
    { }

    public void Clear()
    {
        m_notifySystemTable.Clear();
    }

    public void Add(ISetRow isr)
    {
        NrNotifySystemInfo data = isr as NrNotifySystemInfo;
        if (null != data)
        {
            AddNotifySystemInfo(data);
        }
        else
            UnityEngine.Debug.LogError("NrPalaceInfo cast error!");
    }


    void CommonParse(NDataReader dr)
    {
        if (!dr.BeginSection("[Table]")) // section이 없다면, 아예 조까라~~
            return;

        int count = 0;

        foreach (NDataReader.Row r in dr)
        {
            NrNotifySystemInfo notifyinfo = new NrNotifySystemInfo();
            notifyinfo.SetData(r);
            AddNotifySystemInfo(notifyinfo);
            ++count;
        }

        NDebug.Log("NotifySystemInfo Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
        NDataReader nd = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref nd))                
            CommonParse(nd);
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated notify kind. Each kind must therefore appear only once
    /// across all loads until Clear is called.
    /// </summary>
    public void AddNotifySystemInfo(NrNotifySystemInfo info)
    {
        m_notifySystemTable.Add(info.Notify_Kind, info);
    }

    /// <summary>
    /// Returns null for an unknown kind.
    /// </summary>
    public NrNotifySystemInfo Get(int notifyKey)
    {
        if (!m_notifySystemTable.ContainsKey(notifyKey))
        {           
            return null;
        }
            
        return m_notifySystemTable[notifyKey];
    }
}
