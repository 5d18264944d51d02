using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The GM debug board. Log keeps a timestamped trace of the server-move and matching steps (and
/// writes it to the console); Save writes that trace to a file in the persistent data folder.
/// The board itself lists the status lines of the running battle (SetAddMessage), drawn on screen
/// while Set_Show has it switched on.
/// </summary>
public class DebugMSG : MonoBehaviour
{
    private static DebugMSG Inst = null;
    private static GameObject m_GameObj = null;
    private static List<string> s_kLog = new List<string>();

    public static DebugMSG Instance
    {
        get
        {
            if (Inst == null)
            {
                m_GameObj = new GameObject("DebugMSG");
                Inst = m_GameObj.AddComponent<DebugMSG>();
                DontDestroyOnLoad(m_GameObj);
            }
            return Inst;
        }
    }

    private bool m_bShow = false;
    private List<string> m_kMessages = new List<string>();

    public static void Log(string msg)
    {
        string line = DateTime.Now.ToString("HH:mm:ss.fff") + " " + msg;
        lock (s_kLog)
        {
            s_kLog.Add(line);
        }
        Debug.Log("[DebugMSG] " + msg);
    }

    /// <summary>
    /// Writes the trace kept so far to {persistentDataPath}/DebugMSG_{name}.txt.
    /// </summary>
    public static void Save(string name)
    {
        string[] lines;
        lock (s_kLog)
        {
            lines = s_kLog.ToArray();
        }
        try
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, "DebugMSG_" + name + ".txt"), lines);
        }
        catch (Exception e)
        {
            Debug.LogWarning("DebugMSG.Save : " + e.Message);
        }
    }

    public void Set_Show()
    {
        m_bShow = !m_bShow;
    }

    public void ClearMessage()
    {
        m_kMessages.Clear();
    }

    public void SetAddMessage(string msg)
    {
        m_kMessages.Add(msg);
        Log(msg);
    }

    void OnGUI()
    {
        if (!m_bShow)
        {
            return;
        }
        for (int i = 0; i < m_kMessages.Count; ++i)
        {
            GUI.Label(new Rect(10f, 10f + i * 20f, 600f, 20f), m_kMessages[i]);
        }
    }
}
