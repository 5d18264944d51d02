/*
 * Measures round-trip latency to the game server and holds a chosen latency setting. Update sends
 * a GS_PING_REQ stamped with milliseconds since startup every 20 seconds once the scene is past
 * the lobby and no server move is under way. Set_Ping takes such a stamp, stores the difference as
 * NormalPing, refreshes the ping and ranking-start dialogs when visible, and feeds the first three
 * samples into a one-time average log packet. The latency setting maps to a text entry and to a
 * frame length in milliseconds read from the battle constant table.
 */
using System;
using BaseTable;
using GameMessage;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Teldetec.Framework.Stage;

public class PVP_PingManager : NrTSingleton<PVP_PingManager>
{
    /// <summary>
    /// Last measured round trip in milliseconds, as computed by Set_Ping.
    /// </summary>
    long m_nPing = 0;
    bool m_bRankOpenFailed = false;
    /// <summary>
    /// Starts at 0, so the first qualifying Update sends at once if the tick already exceeds 20 *
    /// 1000.
    /// </summary>
    long Last_Tick = 0;

    /// <summary>
    /// Latches once the averaged login ping is sent, so it is reported only once per instance.
    /// </summary>
    bool m_bIsSendLoginPing = false;

    int m_nPingCount = 0;
    long m_nAveragePing = 0;

    public enum E_LATENCY_TYPE
    {
        E_NONE = 0,
        E_LOW = 1,
        E_MIDDLE = 2,
        E_HIGH = 3,
    }
    /// <summary>
    /// Defaults to E_LOW until Set_LatencyType or LatencyType changes it.
    /// </summary>
    E_LATENCY_TYPE m_eLatencyType = E_LATENCY_TYPE.E_LOW;

    private PVP_PingManager()
    {

    }
    public bool Initialize()
    {
        return true;
    }

    public long NormalPing
    {
        get { return m_nPing; }
        set { m_nPing = value; }
    }

    public bool RankOpen
    {
        get { return m_bRankOpenFailed; }
        set { m_bRankOpenFailed = value; }
    }

    public E_LATENCY_TYPE LatencyType
    {
        get { return m_eLatencyType; }
        set { m_eLatencyType = value; }
    }

    public void Set_Ping(long a_nTick)
    {
        // Uses the same clock and scale as the param stamped in Send_GS_PING_REQ, so a stamp of
        // 10000 taken back at 10085 gives 85.
        NormalPing = (long)(UnityEngine.Time.realtimeSinceStartup * 1000) - a_nTick;
        Log_Login_Ping_Check(NormalPing);

        Set_PingUI_PingDlg();
        Set_PingUI_RankingStart();
    }

    public void Set_PingUI_PingDlg()
    {
        // Ping 갱신
        PingDlg pingDlg = UIFormManager.Instance.FindUIForm<PingDlg>("NetworkState");

        if (pingDlg != null)
        {
            if (pingDlg.Visible)
            {
                pingDlg.Set_Ping(NormalPing);
            }
        }
    }

    public void Set_PingUI_RankingStart()
    {
        // Found with an empty name, unlike the ping dialog which is looked up as "NetworkState".
        PVP_RankingStartDlgNew dlg = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlgNew>(string.Empty);

        if (dlg != null)
        {
            if (dlg.Visible)
                dlg.Set_PingUI();
        }
    }

    void Log_Login_Ping_Check(long ping)
    {
        NDebug.Log("Login Ping(20s) : {0}", ping);

        if (m_bIsSendLoginPing)
            return;

        // Sum and count of samples before the report; pings 80, 100 and 120 give 300 / 3 = 100 on
        // the third call, with integer division dropping any remainder.
        m_nPingCount++;
        m_nAveragePing += ping;

        // True on the third sample, which is the only time the report is sent.
        if (m_nPingCount > 2)
        {
            m_bIsSendLoginPing = true;

            long nMinutePing = m_nAveragePing / m_nPingCount;
            NDebug.Log("Login Average Ping(1m) : {0}", nMinutePing);

            GS_LOG_LOGIN_PING_NFY kPingLog = new GS_LOG_LOGIN_PING_NFY();
            kPingLog.i64Ping = nMinutePing;

            SendPacket.GetInstance().SendObject(ePACKET_ID.GS_LOG_LOGIN_PING_NFY, kPingLog);
        }
    }

    public int Get_LatencyType()
    {
        return (int)m_eLatencyType;
    }

    public void Set_LatencyType(int a_eType)
    {
        // No range check: any int is cast straight to E_LATENCY_TYPE.
        m_eLatencyType = (E_LATENCY_TYPE)a_eType;
    }

    public string Get_LatencyString()
    {
        return Get_LatencyString((int)m_eLatencyType);
    }
    public string Get_LatencyString(int LatencyType)
    {
        // E_NONE and unknown values keep key 0, which is still passed to the text lookup.
        int nTextKey = 0;

        switch ((E_LATENCY_TYPE)LatencyType)
        {
            case PVP_PingManager.E_LATENCY_TYPE.E_LOW:
                nTextKey = 2227;
                break;
            case PVP_PingManager.E_LATENCY_TYPE.E_MIDDLE:
                nTextKey = 2228;
                break;
            case PVP_PingManager.E_LATENCY_TYPE.E_HIGH:
                nTextKey = 2229;
                break;
            default:
                break;
        }

        return NTextManager.Instance.GetText("interface", nTextKey);
    }

    public int Get_FrameMs(int LatencyType)
    {
        // Stays 0 for E_NONE or unknown types; table values are truncated by the int cast.
        int frameMs = 0;
        
        switch ((E_LATENCY_TYPE)LatencyType)
        {
            case PVP_PingManager.E_LATENCY_TYPE.E_LOW:
                frameMs = (int)NrTSingleton<TableBattleConstant>.Instance.GetValue("PVP_FREEBATTLE_SET_LOW_LATENCY");
                break;
            case PVP_PingManager.E_LATENCY_TYPE.E_MIDDLE:
                frameMs = (int)NrTSingleton<TableBattleConstant>.Instance.GetValue("PVP_FREEBATTLE_SET_HIGH_LATENCY");
                break;
            case PVP_PingManager.E_LATENCY_TYPE.E_HIGH:
                frameMs = (int)NrTSingleton<TableBattleConstant>.Instance.GetValue("PVP_FREEBATTLE_SET_EXTRA_LATENCY");
                break;
            default:
                break;
        }

        return frameMs;
    }

    public void Update()
    {
        if (GlobalFunc.isMovingServer)
            return;

        // No pings are sent in scenes ordered at or before LOBBY.
        if (Scene.CurScene <= Scene.Type.LOBBY)
            return;

        long CurTick = PublicMethod.GetTick();

        if ((long)(CurTick - Last_Tick) > (long)(20 * 1000))
        {
            // Last_Tick takes a fresh GetTick call rather than CurTick, so the next 20-second
            // window counts from after this check.
            Last_Tick = PublicMethod.GetTick();
            Send_GS_PING_REQ();
        }
    }

    public void Send_GS_PING_REQ()
    {
        GS_PING_REQ kPingReq = new GS_PING_REQ();
        kPingReq.param = (long)(UnityEngine.Time.realtimeSinceStartup * 1000);

        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PING_REQ, kPingReq);
    }
}
