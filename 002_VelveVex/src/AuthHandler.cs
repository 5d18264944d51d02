/*
 * Handles replies from the auth server and turns them into login-stage state. Each override reads
 * one acknowledgement packet and pushes its results into the LoginStageWorker, ClientLogic, CUser
 * and MainFramework singletons, then marks a named request such as "LoginProcess" or "ServerInfo"
 * as received or failed. OnLogin stores the account details and caches the MainFramework instance
 * in main, and OnServerInfo later writes its parsed server and world sections into that instance.
 * OnServerInfo picks a world when the choice is forced, and on its final path it ends the auth
 * session, as OnPushTokenSet also does. Packet errors and setting errors both fall back to the
 * same internet-state message box.
 */
using System;
using System.Collections.Generic;
using ValtaNix;
using ValtaNix.AuthServer;
using ValtaNix.AuthServer.PROTOCOL;
using static GameDef;
using UnityEngine;

public class AuthHandler : AuthServerHandler
{
    /// <summary>
    /// Cached MainFramework instance. Only OnWebViewCheckGet and OnLogin assign it, so one of them
    /// must run before OnServerInfo, which uses it without assigning it.
    /// </summary>
    private MainFramework main;
    /// <summary>
    /// Number of worlds left after OnServerInfo filters out shut-down and league worlds. A count of
    /// exactly one makes that world the connection target.
    /// </summary>
    private int availableServerCount;

    public AuthHandler()
    {

    }

    public override void OnWebViewCheckGet(SU_Board_PGList_ACK packet)
    {
        // Copies the notice and event-news flags onto MainFramework and marks "WebViewCheckGet" as
        // received. No path in this handler marks it failed.
        Debug.Log("OnWebViewCheckGet : " + DateTime.Now.ToString());

        main = MainFramework._mainFrameWork;
        main.IsBanner = packet.notice;
        main.IsNoticeList = packet.eventNews;

        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("WebViewCheckGet", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
    }

    public override void OnOTP_AuthKey(SU_OTP_Auth_Set_ACK packet)
    {
        // On success the OTP key replaces the client's auth key. On failure nothing is stored and
        // no state is signalled.
        if(packet.result) {
            string authKey = packet.OTPKey;
            NrTSingleton<ClientLogic>.Instance.SetOTPAuthKey(authKey);
        } else {
            //통신 실패..
        }
    }

    public override void OnOTP_RegionSchool(SU_OTP_Region_School_Set_ACK packet)
    {
        // Handled exactly like OnOTP_AuthKey: the returned OTP key is stored on success, and
        // failure is ignored.
        if(packet.result) {
            string authKey = packet.OTPKey;
            NrTSingleton<ClientLogic>.Instance.SetOTPAuthKey(authKey);
        } else {
            //통신 실패..
        }
    }

    public override void OnMember_LoginInfo_Change(SU_Member_Login_info_Change_ACK packet) {
        // The base handler runs first. A result of 0 then marks "LoginInfo_Change" as succeeded,
        // and any nonzero code marks it failed.
        base.OnMember_LoginInfo_Change(packet);
        if (packet.result != 0) {
            NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("LoginInfo_Change", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
        }
        else {
            NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("LoginInfo_Change", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
        }
        Debug.Log("OnMember_LoginInfo_Change : " + packet.result);
    }
    public override void Occur_PacketError(PACKETERRORTYPE type)
    {
        // The error type is not inspected. Every packet error shows the same internet-state box,
        // and so does Occur_SettingError.
        NrTSingleton<LoginStageWorker>.Instance.InternetStateMessageBox();
    }

    public override void Occur_SettingError(string msg)
    {
        NrTSingleton<LoginStageWorker>.Instance.InternetStateMessageBox();
    }

    public override void OnLogin(SU_LOGIN_ACK packet)
    {
        NDebug.Log("OnLogin : userSN : {0} Result : {1}", packet.userSN, packet.resultCode);
        // The result code is stored before branching, so it is kept on both paths. Success is
        // decided by a positive userSN, not by resultCode.
        NrTSingleton<LoginStageWorker>.Instance.SetLoginResultCode(packet.resultCode);

        if(packet.userSN > 0) {
            main = MainFramework._mainFrameWork;

            NrTSingleton<LoginStageWorker>.Instance.SetUserSN(packet.userSN.ToString());
            NrTSingleton<LoginStageWorker>.Instance.SetAuthKey(packet.authkey);
            NrTSingleton<LoginStageWorker>.Instance.SetLoginTryType((eAuthPlatformType)packet.authPlatformType);
            NrTSingleton<LoginStageWorker>.Instance.SetRecentConnectWorldID(packet.lastConnectWorldID);
            NrTSingleton<LoginStageWorker>.Instance.SetNeedClientPatch(packet.needClientPatch);
            NrTSingleton<CUser>.Instance.MasterLevel = packet.masterlevel;
            // Simulator data is copied only when the packet reports a nonzero length. Otherwise
            // main.simulatordata keeps its earlier value.
            if (packet.extraDataLength > 0)
            {
                main.simulatordata = packet.extraDataContext;
            }

            // GetCountryFromServer

            NrTSingleton<NPASDKManager>.Instance.GetCountryFromServer();
            NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("LoginProcess", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
        }
        else {
            // On failure the server's error message is stored through SetAuthKey and the saved
            // password is cleared before "LoginProcess" is marked failed.
            NrTSingleton<LoginStageWorker>.Instance.SetAuthKey(packet.errorMessage);
            NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW(string.Empty);
            NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("LoginProcess", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
        }
    }

    public override void OnServerInfo(SU_SERVERINFO_ACK packet)
    {
        NDebug.Log("OnServerInfo : worldListCount : {0}, serverListCount : {1}", packet.worldListCount, packet.serverListCount);

        bool isDev = GlobalFunc.IsDev();
        // Sections are parsed only for non-empty lists; with a count of zero, main keeps its
        // previous section. GetSection returns null when parsing fails.
        if(packet.serverListCount > 0) {
            main.serverSection = GetSection(packet.serverList);
        }
        
        if (packet.worldListCount > 0) {
            main.worldSection = GetSection(packet.worldList);
        }

        if (packet.worldListCount > 0)
        {
            List<int> availableServerID = new List<int>();
            List<int> worldList = new List<int>();
            
            // Builds the list of worlds the user may enter. Example: with MasterLevel 50, worlds 1
            // and 2 open and world 3 shut, only 1 and 2 remain. The count is then 2, so neither
            // forced-world branch below fires.
            foreach (ValtaNix.NDataReader.Row gr in main.worldSection)
            {
                int server_id = System.Convert.ToInt32(gr.GetColumn(0));

                // Column 5 equal to "Y" marks the world open, as the server list reads it; any other
                // value marks it shut down.
                bool bShutDown = (gr.GetColumn(5) == "Y") ? false : true;

                // Shut-down worlds are skipped below MasterLevel 100, as the server list hides them;
                // open worlds always pass.
                if (bShutDown == true && NrTSingleton<CUser>.Instance.MasterLevel < 100)
                    continue;

                // World 100 is kept only while GlobalFunc.IsLeagueServerJoin reports true.
                if (server_id == 100)
                {
                    if (GlobalFunc.IsLeagueServerJoin() == false)
                        continue;
                }

                availableServerID.Add(server_id);
                worldList.Add(server_id);
            }
            main.worldSection.FirstLine(0);

            availableServerCount = availableServerID.Count;


            // A league join forces world 100. Both this branch and the single-world branch mark
            // "ServerInfo" failed and return before AuthEnd, so the auth session stays open on
            // these paths.
            if (GlobalFunc.IsLeagueServerJoin() == true)
            {
                Debug.Log("OnServerInfo >> League Server Join  : " + DateTime.Now.ToString());

                NrTSingleton<LoginStageWorker>.Instance.SetRecentConnectWorldID(100);
                NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("ServerInfo", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
                return;
            }
            else if (availableServerCount == 1)
            {
                int nWorldID = 0;

                nWorldID = availableServerID[0];

                Debug.Log("OnServerInfo >> availableServerID.Count == 1. worldID == " + nWorldID + " : " + DateTime.Now.ToString());

                NrTSingleton<LoginStageWorker>.Instance.SetRecentConnectWorldID(nWorldID);
                NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("ServerInfo", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
                return;
            }
        }
        else
        {
            // Without a world list, the recent world is reset to 0 and "ServerInfo" is marked
            // failed. The method returns without ending auth.
            Debug.Log("OnServerInfo >> WorldList not received... " + DateTime.Now.ToString());

            NrTSingleton<LoginStageWorker>.Instance.SetRecentConnectWorldID(0);
            NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("ServerInfo", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);

            return;
        }

        if(packet.serverListCount > 0) {
            Debug.Log("OnServerInfo >> serverList receive!" + DateTime.Now.ToString());

            // A dev build always marks success. Otherwise a recent world above 0, set by OnLogin
            // or by the branches above, marks failure, and 0 marks success.
            if(isDev) {
                NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("ServerInfo", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
            }
            else {
                if(NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID() > 0) {
                    NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("ServerInfo", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
                }
                else {
                    NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("ServerInfo", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
                }
            }
        }
        else {
            // An empty server list resets the recent world and marks failure. Unlike the early
            // returns, this path still falls through and ends auth.
            Debug.Log("OnServerInfo >> serverList not received... " + DateTime.Now.ToString());

            NrTSingleton<LoginStageWorker>.Instance.SetRecentConnectWorldID(0);
            NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("ServerInfo", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
        }

        // Ends the connector's auth session and then raises the auth-end flag, in the same order
        // OnPushTokenSet uses.
        Connector.Instance.AuthEnd();
        NrTSingleton<LoginStageWorker>.Instance.SetAuthEndCheck(true);
    }

    public override void OnPushTokenSet(SU_PushToken_Set_ACK packet)
    {
        Debug.Log("PushToken 세팅 완료!" + DateTime.Now.ToString());

        Connector.Instance.AuthEnd();
        NrTSingleton<LoginStageWorker>.Instance.SetAuthEndCheck(true);
    }

    /// <summary>
    /// Splits a string of fixed-width 26-character fields into count rows of ColumnCount trimmed
    /// values, filling row by row. Example: count 2 and ColumnCount 3 read six fields from
    /// characters 0 to 155. A shorter string makes Substring throw ArgumentOutOfRangeException.
    /// </summary>
    private string[][] ParseServerList(string list, int count, int ColumnCount)
    {
        string[][] result = new string[count][];
        for(int i = 0; i < count; ++i)
        {
            result[i] = new string[ColumnCount];
        }
        
        int length = 26;
        int index = 0;

        for(int i = 0; i < count; ++i)
        {
            for(int j = 0; j < ColumnCount; ++j)
            {
                result[i][j] = list.Substring(index, length).Trim();
                index += length;
            }
        }

        return result;
    }

    private NDataSection GetSection(string list)
    {
        // Loads the text into an NDataReader and returns its "List" section, or null when LoadFrom
        // fails.
        NDataReader datareader = new NDataReader();
        if(datareader.LoadFrom(list)) {
            return datareader["List"];
        }
        return null;
    }
}
