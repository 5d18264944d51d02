/*
 * Holds a list of entries pairing an id with a language text type and index. LoadTXT gets the
 * file's text from NTextManager.LoadTextResources instead of the MonoPatch helper the other tables
 * use, then parses the [Table] section into the list. Get scans the list for an id.
 */
using UnityEngine;

using System.Collections.Generic;

public class NrAuthInfo
{
    public int AWSID; //1
    public string LANG_TYPE; //3
    public int LANG_IDX; //4

    public NrAuthInfo() { }

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int index = 0;

        row.GetColumn(index++, ref this.AWSID);
        // The second column is skipped, so LANG_TYPE and LANG_IDX come from the third and fourth
        // columns.
        ++index; // KIND column skip

        row.GetColumn(index++, ref this.LANG_TYPE);
        row.GetColumn(index++, ref this.LANG_IDX);
    }
}

public class TableAuthInfo : NrTSingleton<TableAuthInfo>
{
    public List<NrAuthInfo> m_AuthInfoList = new List<NrAuthInfo>();

    TableAuthInfo()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Clear()
    {
        m_AuthInfoList.Clear();
    }

    public void Add(NrAuthInfo info)
    {
        m_AuthInfoList.Add(info);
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
            NrAuthInfo info = new NrAuthInfo();
            info.SetData(row);

            Add(info);

            count++;
        }
        NDebug.Log("TableAuthInfo Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
        ValtaNix.NDataReader NDataReader = new ValtaNix.NDataReader();
        NDataReader.LoadFrom(ValtaNix.NTextManager.Instance.LoadTextResources(filepath));
        CommonParse(NDataReader);
    }

    /// <summary>
    /// Linear search; with duplicate ids the first added entry wins, and null is returned when none
    /// match.
    /// </summary>
    public NrAuthInfo Get(int iID)
    {
        for (int i = 0; i < m_AuthInfoList.Count; ++i)
        {
            if (m_AuthInfoList[i].AWSID == iID)
            {
                return m_AuthInfoList[i];
            }
        }
        return null;
    }
}
