/*
 * Reads a server entry of six string columns in order: server name, login server IP and port,
 * world server IP and port, and bundle path. TableSample is a singleton that keeps these entries
 * in a public list. It has no add or get method, so the list is used directly through the field.
 */
using BaseTable;
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

public class NrSampleInfo
{
    public string m_strServerName = string.Empty;
    public string m_strLoginServerIP = string.Empty;
    public string m_strLoginServerPort = string.Empty;
    public string m_strWorldServerIP = string.Empty;
    public string m_strWorldServerPort = string.Empty;
    public string m_strBundlePath = string.Empty;

    public NrSampleInfo() { }
    public void SetData(NDataReader.Row row)
    {
        int Col = 0;
        row.GetColumn(Col++, ref m_strServerName);
        row.GetColumn(Col++, ref m_strLoginServerIP);
        row.GetColumn(Col++, ref m_strLoginServerPort);
        row.GetColumn(Col++, ref m_strWorldServerIP);
        row.GetColumn(Col++, ref m_strWorldServerPort);
        row.GetColumn(Col++, ref m_strBundlePath);
    }
}

public class TableSample : NrTSingleton<TableSample>
{
    public List<NrSampleInfo> m_Samplelist = new List<NrSampleInfo>();

    private TableSample()
    {
    }

    public bool Initialize()
    {
        return true;
    }
}
