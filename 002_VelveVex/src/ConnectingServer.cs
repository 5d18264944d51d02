/*
 * Picks a game server in the most recently used world and connects to it. The constructor hides or
 * disables the login UI. SendMessageFun_None calls SetConnectServerInfo, which filters the server
 * rows, writes the least-loaded server into MainFramework and looks up its world name. It then
 * calls ConnectServer and, on success, queues PatchWaiting.
 */
using System;
using UnityEngine;
using ValtaNix;
using System.Collections.Generic;

// 서버 연결 중...
public class ConnectingServer : LoginActiveState
{
    public ConnectingServer()
    {
        // On first loading the whole login dialog is hidden. Otherwise only its controls are
        // hidden and disabled, and the status text is cleared unless the dialog already reports a
        // server connection.
        LoginDlg loginDlg = UIFormManager.Instance.GetUIForm<LoginDlg>(LoginDlg.FORM_NAME, "UI Root (2D)");
        if (NrTSingleton<LoginStageWorker>.Instance.GetFirstLoading())
        {

            loginDlg.gameObject.SetActive(false);

        }
        else
        {
            if (!loginDlg.Get_IsServerConnect())
                loginDlg.Set_Status_Text(string.Empty);

            loginDlg.active_login_controls(false);
            loginDlg.enable_login_controls(false);
        }
    }

    public override bool Execute(InHouse.Framework.ActiveState.IActiveStateContainer asc)
    {
        return base.Execute(asc);
    }

    public override bool SendMessageFun_None()
    {
        if (false == base.SendMessageFun_None())
        {
            return false;
        }

        // When no server qualifies, SetConnectServerInfo has already shown the message box. No
        // next state is queued, so the flow stays here.
        if (SetConnectServerInfo() == false)
            return false;

        // A failed connection also queues nothing; only the internet-state message box is shown.
        if (NrTSingleton<LoginStageWorker>.Instance.ConnectServer() == false)
        {
            NrTSingleton<LoginStageWorker>.Instance.InternetStateMessageBox();
            Debug.Log("false == ConnectServer()");
        }
        else
        {
            OwnerEnqueue(new PatchWaiting());
        }

        return false;
    }

    /// <summary>
    /// Returns false when no row qualifies. Otherwise it sets m_server, m_channel, ServerIP,
    /// ServerPort and serverName on MainFramework from the chosen row.
    /// </summary>
    bool SetConnectServerInfo()
    {
        //최근 접속 월드에서 접속할 서버 지정
        GameObject obj = GameObject.Find("@MainFrameWork");

        MainFramework frame = obj.GetComponent<MainFramework>();

        List<MainFramework.recommend_gameserver_data> recommend_server_info_list = new List<MainFramework.recommend_gameserver_data>();


        int index = 0;
        // Server rows use columns 0 server unique, 1 world ID, 2 IP, 3 port, 4 status, 5 current
        // users and 6 max users. Int32.Parse and Convert.ToInt32 throw on a non-numeric column.
        foreach (ValtaNix.NDataReader.Row line in frame.serverSection)
        {
            // The zero world ID is only logged, once per row. The rows are still compared against
            // 0 below.
            if (NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID() == 0)
                NDebug.LogError("GetRecentConnectWorldID 가 0입니다.");

            if (NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID() != Convert.ToInt32(line.GetColumn(1)))
                continue;

            int inServerUnique = System.Int32.Parse(line.GetColumn(0));
            int inWorldID = System.Int32.Parse(line.GetColumn(1));
            string strServerIP = line.GetColumn(2);
            string strPort = line.GetColumn(3);
            string strStatus = line.GetColumn(4);
            int currentUserNum = System.Int32.Parse(line.GetColumn(5));
            int maxUserNum = System.Int32.Parse(line.GetColumn(6));

            NDebug.Log("index:{0}, server ip:{1}, port:{2}, status:{3}, 0:{4}, 1:{5}, currentUserNum:{6}/MaxUserNum:{7}", index++, strServerIP, strPort, strStatus, inServerUnique, inWorldID, currentUserNum, maxUserNum);

            if (strStatus == "CLOSE")
                continue;

            // BLOCK servers are open only to users whose MasterLevel is at least 100. CLOSE
            // servers are skipped for everyone.
            if (NrTSingleton<CUser>.Instance.MasterLevel < 100 && strStatus == "BLOCK")
                continue;
            
            // Full servers are dropped. For example, 500 of 500 users is skipped, while 499 of 500
            // stays a candidate.
            if (currentUserNum >= maxUserNum)
                continue;

            MainFramework.recommend_gameserver_data info = new MainFramework.recommend_gameserver_data();
            info.world_id = inWorldID;
            info.server_unique = inServerUnique;
            info.server_ip = strServerIP;
            info.server_port = strPort;
            info.currentUserNum = currentUserNum;
            recommend_server_info_list.Add(info);
        }
        // Rewinds the section to its first line so the next reader starts at the top again.
        frame.serverSection.FirstLine(0);

        if (recommend_server_info_list.Count <= 0)
        {
            NrTSingleton<LoginStageWorker>.Instance.InternetStateMessageBox();
            return false;
        }

        // Sorts ascending by current users, so servers holding 120, 80 and 300 users order as 80,
        // 120, 300 and the 80-user server is chosen. List.Sort is not stable, so the order among
        // equal counts is unspecified.
        recommend_server_info_list.Sort(_sort_recommend_gameserver);

        frame.m_server = recommend_server_info_list[0].world_id;
        frame.m_channel = recommend_server_info_list[0].server_unique;
        frame.ServerIP = recommend_server_info_list[0].server_ip;
        // The port column is kept as a string in the candidate and only converted here; a
        // non-numeric port throws.
        frame.ServerPort = Convert.ToInt32(recommend_server_info_list[0].server_port);

        // World rows map column 0 (world ID) to column 1 (name). If no row matches m_server,
        // serverName keeps its previous value.
        foreach (ValtaNix.NDataReader.Row line in frame.worldSection)
        {
            if (System.Int32.Parse(line.GetColumn(0)) == frame.m_server)
            {
                frame.serverName = line.GetColumn(1);
                break;
            }
        }
        frame.worldSection.FirstLine(0);

        return true;
    }

    /// <summary>
    /// Comparison for List.Sort: a negative result puts server1 first, so the server with fewer
    /// users sorts earlier.
    /// </summary>
    int _sort_recommend_gameserver(MainFramework.recommend_gameserver_data server1, MainFramework.recommend_gameserver_data server2)
    {
        return (server1.currentUserNum - server2.currentUserNum);
    }

    //==============================================================//
    public void OnClickOK(string strData)
    {
        // Queues ServerInfo whenever it is invoked with any string.
        OwnerEnqueue(new ServerInfo());
    }

    void ConnectingServer_Failed(string strData)
    {
        // Sends the flow back to manual input with Ap_None.
        OwnerEnqueue(new InputWaiting(ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.Ap_None));
    }
}
