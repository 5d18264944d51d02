/*
 * Moves the client from its current game server to another one by unique id. Activity arms the
 * move, and Update waits two seconds before doing anything. Update then looks up the destination's
 * IP and port in MainFramework's serverSection and hands them to LoginStageWorker, which opens the
 * connection. If the connection fails, a message box is shown whose callback returns to the login
 * stage. Once the encryption key arrives, OnReceivedEncryptKey sends the login packet and clears
 * all state through Initialize.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using ValtaNix;

public class CMovingServer : NrTSingleton<CMovingServer>
{
    /// <summary>
    /// True from Activity until Initialize runs again; Update does nothing while it is false.
    /// </summary>
    bool m_isActivity;
    /// <summary>
    /// Destination server unique. get_dest_server_ip_port matches it against column 0 of
    /// serverSection rows.
    /// </summary>
    int m_destServerUnique;
    /// <summary>
    /// Absolute Time.time before which Update keeps waiting; Activity sets it two seconds ahead.
    /// </summary>
    float m_time_waiting;
    /// <summary>
    /// Set when the connect attempt is made and cleared only by Initialize, so each Activity call
    /// leads to at most one connect attempt.
    /// </summary>
    bool m_isWaitingEncryptKey;

    CMovingServer()
    {

    }

    /// <summary>
    /// Resets the move state. Called directly and from OnReceivedEncryptKey, so a finished move
    /// leaves the object ready for the next Activity call.
    /// </summary>
    public bool Initialize()
    {
        m_isActivity = false;
        m_time_waiting = 0;
        m_isWaitingEncryptKey = false;

        return true;
    }

    public void Activity(int destServerUnique)
    {
        string msg = string.Format("Moving Server ACITIVTY : destServerUnique:{0}", destServerUnique);
        DebugMSG.Log(msg);
        m_isActivity = true;
        m_destServerUnique = destServerUnique;
        // Example: Activity at Time.time 10.0 makes Update proceed on the first frame where
        // Time.time reaches 12.0.
        m_time_waiting = Time.time + 2f;
    }

    public bool isActivity()
    {
        return m_isActivity;
    }

    public bool IsWaitintEncryptKey()
    {
        return m_isWaitingEncryptKey;
    }

    /// <summary>
    /// Polled every frame from MainFramework.Update. It passes the three gates (active, delay
    /// elapsed, no attempt yet) once per Activity call.
    /// </summary>
    public void Update()
    {
        if (!m_isActivity)
            return;

        if (m_time_waiting > Time.time)
            return;

        if (!m_isWaitingEncryptKey)
        {
            // Set before connecting, so a failed or slow connect is never retried from here.
            m_isWaitingEncryptKey = true;

            string ip = "127.0.0.1";
            int port = 4001;

            // Both values are overwritten: the lookup resets them to empty and 0 before searching,
            // and they stay that way when no row matches.
            get_dest_server_ip_port(ref ip, ref port);

            string msg = string.Format("get_dest_server ip = " + ip);

            string msg2 = string.Format("get_dest_server port = " + port);
            DebugMSG.Log(msg);
            DebugMSG.Log(msg2);
            LoginStageWorker.Instance.SetConnectServer(m_destServerUnique, ip, port);

            // On failure, the flags stay set and Update stays idle until the message box sends the
            // player back to the login stage.
            if (false == LoginStageWorker.Instance.ConnectServer())
            {
                NrTSingleton<MessageBox>.Instance.SetMessage(
                MessageBox.Type.MESSAGEBOX_TYPE2,
                    on_moving_loginstage,
                    null,
                    NTextManager.Instance.GetText("Systemlogin", "27"),
                    NTextManager.Instance.GetText("Systemlogin", "44"));
            }
            else
            {
                ///서버 이동 시도 
                CheckNetAlive.Instance.runCheck = true;
            }
        }
    }

    /// <summary>
    /// Message box callback; the userdata argument is not used.
    /// </summary>
    void on_moving_loginstage(string userdata)
    {
        Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new LoginStage());
    }

    /// <summary>
    /// Sends the login over the newly connected server, then resets the state so Update goes idle.
    /// </summary>
    public void OnReceivedEncryptKey()
    {
        string msg = "OnReceivedEncryptKey()";
        DebugMSG.Log(msg);
        LoginStageWorker.Instance.send_login();
        NDebug.Log("EncryptKey Success and Send_login");

        Initialize();
    }

    /// <summary>
    /// Scans serverSection rows whose column 1 equals the most recently connected world id. It
    /// takes column 0 as the unique, column 2 as the IP and column 3 as the port. On a match, it
    /// also stores the matching name from worldSection into MainFramework.serverName.
    /// </summary>
    void get_dest_server_ip_port(ref string ip, ref int port)
    {
        ip = string.Empty;
        port = 0;

        GameObject go = GameObject.Find("@MainFrameWork");
        MainFramework script = go.GetComponent<MainFramework>();

        foreach (NDataReader.Row row in script.serverSection)
        {
            // Rows of other worlds are skipped before parsing, so only the current world's rows
            // need numeric columns 0 and 3.
            if (LoginStageWorker.Instance.GetRecentConnectWorldID() != System.Convert.ToInt32(row.GetColumn(1)))
            {
                continue;
            }

            int unique = int.Parse(row.GetColumn(0));
            string getip = row.GetColumn(2);
            int getport = int.Parse(row.GetColumn(3));

            if (unique == m_destServerUnique)
            {
                ip = getip;
                port = getport;
                script.serverName = GetServerName(unique);

                // FirstLine is called on the section on every exit path, both here and after the
                // loops, so each scan leaves the section in the same state.
                script.serverSection.FirstLine();

                return;
            }
        }
        script.serverSection.FirstLine();

        // With no match, every row of the current world is logged with its status column, to show
        // which servers were available.
        if (ip == string.Empty)
        {
            foreach (NDataReader.Row row in script.serverSection)
            {
                if (LoginStageWorker.Instance.GetRecentConnectWorldID() != System.Convert.ToInt32(row.GetColumn(1)))
                {
                    continue;
                }

                int unique = int.Parse(row.GetColumn(0));
                string getip = row.GetColumn(2);
                int getport = int.Parse(row.GetColumn(3));
                string strStatus = row.GetColumn(4);
                NDebug.LogError("[use auth]server : unique:{0}, ip:{1}, port:{2}, status:{3}", unique, getip, getport, strStatus);
            }
            script.serverSection.FirstLine();
            NDebug.LogError("get_dest_server_ip_port log end");
        }
    }

    /// <summary>
    /// Returns column 1 of the first worldSection row whose column 0 equals serverID, or an empty
    /// string if none does.
    /// </summary>
    string GetServerName(int serverID)
    {
        GameObject go = GameObject.Find("@MainFrameWork");
        MainFramework script = go.GetComponent<MainFramework>();
        string serverName = string.Empty;

        foreach (NDataReader.Row row in script.worldSection)
        {
            int id = int.Parse(row.GetColumn(0));

            if (id == serverID)
            {
                serverName = row.GetColumn(1);
                break;
            }
        }
        script.worldSection.FirstLine();

        return serverName;
    }
}
