/*
 * Turns incoming game-server packets into client state changes. RegisterReceivePacketFunction
 * builds a table from packet id to handler by matching each ePACKET_ID enum name to a public
 * method of NrReceiveGame with the same name that takes one NkDeserializePacket.
 * Receive_GamePacket then looks up the header's type, runs the handler on a deserializer over the
 * buffer and returns how many bytes it consumed. The handlers cover the login handshake
 * (encryption keys, login and relogin results), keep-alive, server settings, and loading and
 * updating territory data, mostly by writing into NrTSingleton managers and sometimes sending a
 * reply packet.
 */
namespace PROTOCOL
{
    internal partial class NrReceiveGame
    {
        /// <summary>
        /// Signature every handler must match to be found by RegisterReceivePacketFunction: one
        /// NkDeserializePacket argument, no return value.
        /// </summary>
        public delegate void ReceivePaketFunction(NkDeserializePacket kDeserializePacket);
        //-------------------------------------------------------------------------------------------
        // 받은 패킷 등록
        static public System.Collections.Generic.Dictionary<int, ReceivePaketFunction> m_kDicReceivePacketFunction = null;
        static public void RegisterReceivePacketFunction()
        {
            // A new dictionary each call, so calling this again replaces the table rather than
            // adding to it.
            m_kDicReceivePacketFunction = new System.Collections.Generic.Dictionary<int, ReceivePaketFunction>();

            System.Type TypeidD = typeof(PROTOCOL.GAME.ID.ePACKET_ID);
            System.Type TypeGame = typeof(NrReceiveGame);
            System.Type delFunctionType = typeof(ReceivePaketFunction);
            // Parameter list used to pick the overload, so only methods taking exactly one
            // NkDeserializePacket are bound.
            System.Type[] arrDeserializeType = { typeof(NkDeserializePacket) };
            System.Array AEmunValues = System.Enum.GetValues(TypeidD);
            // Each enum value is unboxed to int, which becomes the dictionary key compared later
            // against header.type.
            foreach (int Num in AEmunValues)
            {
                string AemunName = System.Enum.GetName(TypeidD, Num);
                // The handler is found purely by name: a packet id whose enum name has no matching
                // public method here gets no entry, and Receive_GamePacket only logs it.
                System.Reflection.MethodInfo kMethodInfo = TypeGame.GetMethod(AemunName, arrDeserializeType);
                if (kMethodInfo == null)
                {
                    continue;
                }

                // The CreateDelegate overload without a target object binds static methods, which
                // is how every handler in this class is declared.
                System.Delegate kDelegate = System.Delegate.CreateDelegate(delFunctionType, kMethodInfo);
                if (kDelegate != null)
                {
                    // Dictionary.Add throws if the same id is added twice, so each id must map to
                    // one enum name here.
                    m_kDicReceivePacketFunction.Add(Num, (ReceivePaketFunction)kDelegate);
                }
            }

            // The logged count shows how many ids found a handler, which helps catch a handler
            // whose name differs from its enum entry.
            UnityEngine.Debug.LogWarning("Total Registered Function Count : " + m_kDicReceivePacketFunction.Count);
        }

        /// <summary>
        /// Returns the bytes the handler consumed from btBuffer starting at index, or 0 when no
        /// handler is registered for header.type.
        /// </summary>
        static public int Receive_GamePacket(byte[] btBuffer, int index, PROTOCOL.BASE.PacketHeader header)
        {
            int nReadByte = 0;

            if (header.type <= 0 && header.type >= 1672) return nReadByte;

            // Unknown packet types fall through to the warning below and report 0 bytes read.
            if (m_kDicReceivePacketFunction.ContainsKey(header.type))
            {
                ReceivePaketFunction ExecuteFun = m_kDicReceivePacketFunction[header.type];
                // The deserializer starts at index and keeps a running read position; the
                // handler's GetPacket calls advance it.
                NkDeserializePacket kDeserializePacket = new NkDeserializePacket(btBuffer, index);
                ExecuteFun(kDeserializePacket);
                // TotalReadByte is read after the handler returns, so it counts every record the
                // handler pulled, including the variable-length lists in GS_ALL_OBJLIST_NFY.
                nReadByte = kDeserializePacket.TotalReadByte;
            }
            else
            {
                UnityEngine.Debug.LogWarning("DONT FIND PACKET METHOD :(T)" + header.type);
            }

            return nReadByte;
        }
        /// <summary>
        /// Deserializes the packet and returns when it is null; no state is changed.
        /// </summary>
        static public void GS_BF_ALLY_BUID_LIST_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_BF_ALLY_BUID_LIST_NFY Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_BF_ALLY_BUID_LIST_NFY>();

            if (Packet == null)
                return;
        }


        /// <summary>
        /// Installs the session keys, then continues whichever flow was waiting for them: auto
        /// relogin first, then a server move, otherwise a fresh login.
        /// </summary>
        static public void GS_ENCRYPTKEY_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ENCRYPTKEY_NFY Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ENCRYPTKEY_NFY>();

            // Send and receive keys are separate pairs from the packet: the send pair goes to
            // SendPacket, the receive pair to BaseNet_Game.
            SendPacket.GetInstance().SetEncryptKey(Packet.ui8Key1_send, Packet.ui8Key2_send, false);
            BaseNet_Game.GetInstance().SetDecryptKey(Packet.ui8Key1_recv, Packet.ui8Key2_recv, true);
            // Keep-alive is turned on only once keys are set, so keep-alive packets are sent after
            // encryption is set up.
            NrTSingleton<KeepAliveSender>.Instance.SetActivity(true);

            // The checks are ordered: if auto relogin is waiting, the server-move and fresh-login
            // branches are not taken even if they are waiting too.
            if (NrTSingleton<CAutoRelogin>.Instance.IsWaitingEncryptKey())
            {
                NrTSingleton<CAutoRelogin>.Instance.OnReceivedEncryptKey();
            }
            else if (NrTSingleton<CMovingServer>.Instance.IsWaitintEncryptKey())
            {
                NrTSingleton<CMovingServer>.Instance.OnReceivedEncryptKey();
            }
            else
            {
                // Plain connection case: the login request is sent only after the keys above are
                // in place.
                NrTSingleton<LoginStageWorker>.Instance.send_login();

                NDebug.Log("send_login()");
            }

            // Server time and the local realtimeSinceStartup are captured together so they form a
            // matching pair of reference points.
            PublicMethod.SERVERTIME = Packet.serverTime;
            PublicMethod.UTCSERVERSECOND = Packet.UTCSECOND;
            PublicMethod.CLIENTTIME = UnityEngine.Time.realtimeSinceStartup;
        }

        /// <summary>
        /// The server reports that this account was connected elsewhere: a message box is shown,
        /// the uid is logged and the game connection is closed.
        /// </summary>
        public static void GS_USER_OVERLAP_DISCON_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_USER_OVERLAP_DISCON_NFY Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_USER_OVERLAP_DISCON_NFY>();

            NrTSingleton<MessageBox>.Instance.SetMessage(
                    MessageBox.Type.MESSAGEBOX_TYPE3,
                    null,
                    null,
                               ValtaNix.NTextManager.Instance.GetText("System", "403"),
                               ValtaNix.NTextManager.Instance.GetText("Interface", "47"),
                    null);
            NDebug.Log("GS_USER_OVERLAP_DISCON_NFY " + Packet.uid.ToString());

            BaseNet_Game.GetInstance().Quit();
        }
        /// <summary>
        /// Handles the login result in three ways: failure clears stored credentials and quits; a
        /// block mode above 0 shows a block notice and quits; otherwise the user profile is filled
        /// in and auto relogin is armed.
        /// </summary>
        static public void GS_LOGIN_ACK(NkDeserializePacket kDeserializePacket)
        {
            UnityEngine.GameObject goFrameWork = UnityEngine.GameObject.Find("@MainFrameWork");
            MainFramework mainFramework = goFrameWork.GetComponent<MainFramework>();
            // Returning here skips everything, including reading the packet, so the login result
            // is not recorded.
            if (null == mainFramework)
                return;

            PROTOCOL.GAME.GS_LOGIN_ACK Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_LOGIN_ACK>();
            NDebug.Log(string.Format("GS_LOGIN_ACK result:{0}, blockMode:{1}, blockDate;{2}",
                       Packet.Result, Packet.blockMode, Packet.unblockDate));

            // login result.
            NrTSingleton<CUser>.Instance.LoginFailedResult = Packet.Result;
            // Any non-SUCCESS result is treated as failure; only E_NEW_AUTH_KEY and
            // E_AUTO_LOGIN_TICKET_EXPIRE get a specific message, and the others just quit.
            if (Packet.Result != (int)PROTOCOL.GAME.GS_LOGIN_ACK.eRESULT.SUCCESS)
            {
                // The stored AuthKey and the in-memory password and key are all cleared, so the
                // next attempt cannot reuse rejected credentials.
                UnityEngine.PlayerPrefs.SetString("AuthKey", string.Empty);
                NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW(string.Empty);
                NrTSingleton<LoginStageWorker>.Instance.SetAuthKey(string.Empty);

                if (Packet.Result == (int)PROTOCOL.GAME.GS_LOGIN_ACK.eRESULT.E_NEW_AUTH_KEY)
                {
                    // For E_NEW_AUTH_KEY the box body is the new auth key from the packet,
                    // converted with TKString.NEWString.
                    NrTSingleton<MessageBox>.Instance.SetMessage(
                        MessageBox.Type.MESSAGEBOX_TYPE3,
                        null,
                        null,
                        ValtaNix.NTextManager.Instance.GetText("Systemlogin", "22"), TKString.NEWString(Packet.NewAuthKey), null);
                }
                else if (Packet.Result == (int)PROTOCOL.GAME.GS_LOGIN_ACK.eRESULT.E_AUTO_LOGIN_TICKET_EXPIRE)
                {
                    NrTSingleton<MessageBox>.Instance.SetMessage(
                            MessageBox.Type.MESSAGEBOX_TYPE3,
                            null,
                            null,
                            ValtaNix.NTextManager.Instance.GetText("Systemlogin", "22"),
                            ValtaNix.NTextManager.Instance.GetText("Systemlogin", "21"), null);
                }

                // Quit runs for every failure result, after any message box has been queued.
                BaseNet_Game.GetInstance().Quit();
                NDebug.Log("Failed GS_LOGIN_ACK Result = " + Packet.Result);
            }
            else if (Packet.blockMode > 0)
            {
                // Block mode 200 gets a plain message box; every other positive mode goes to the
                // web block notice with an unblock date.
                if (Packet.blockMode == 200)
                {
                    // 제재가 아닌 동시접속 종료
                    string strMessage = ValtaNix.NTextManager.Instance.GetText("SystemLogin", "46");
                    NrTSingleton<MessageBox>.Instance.SetMessage
                    (
                         MessageBox.Type.MESSAGEBOX_TYPE2,
                         null,
                         null,
                         string.Empty,
                         strMessage,
                         null
                    );
                }
                else
                {
                    WebNotice kNotice = new WebNotice();
                    // unblockDate is converted by PublicMethod.GetDueDate, then formatted
                    // year-month-day with month and day zero-padded, so month 3 prints as "03".
                    System.DateTime kTerminateDate = PublicMethod.GetDueDate(Packet.unblockDate);
                    string dateString = string.Format("{0}-{1:00}-{2:00}",
                                                      kTerminateDate.Year,
                                                      kTerminateDate.Month,
                                                      kTerminateDate.Day);
                    NDebug.Log(string.Format("server:{0}/date:{1}", Packet.unblockDate, dateString));
                    kNotice.OnOpenLoginBlock(Packet.blockMode, dateString);
                }

                // Both block cases end the connection, as the failure branch does.
                BaseNet_Game.GetInstance().Quit();
            }
            else
            {
                // Successful login: the profile is filled from the packet before relogin data
                // below reads the user's UID.
                NrTSingleton<CUser>.Instance.Set(Packet);
                NrTSingleton<CUser>.Instance.EventFlag = Packet.EventFlag;
                NrTSingleton<CUser>.Instance.UserStatus = Packet.UserStatus;
                NrTSingleton<CUser>.Instance.LeaguePoint = Packet.LeaguePoint;//LP
                NrTSingleton<CUser>.Instance.MatchMarkingRating = Packet.MatchMarkingRating;//MMR
                NrTSingleton<CUser>.Instance.Grade = Packet.Grade;
                NrTSingleton<CUser>.Instance.ElevateTotalCnt = Packet.ElevateTotalCnt;
                NrTSingleton<CUser>.Instance.ElevateWinCnt = Packet.ElevateWinCnt;
                NrTSingleton<CTerritory>.Instance.SetExploit(Packet.Exploit, null, true);
                NrTSingleton<CUser>.Instance.TotalRankBattleCnt = Packet.TotalRankBattleCount;
                NrTSingleton<CUser>.Instance.WinRankBattleCnt = Packet.WinRankBattleCount;
                NrTSingleton<CUser>.Instance.BestTeamWorkPoint = Packet.BestTeamWorkPoint;
                NrTSingleton<CUser>.Instance.BestTacticsPoint = Packet.BestTacticsPoint;
                NrTSingleton<CUser>.Instance.BestEnemyPoint = Packet.BestEnemyPoint;
                // 인벤 slot 갯수
                NrTSingleton<Inventory>.Instance.RuneSlotMaxCount = Packet.i32_rune_inventory_slotcount;

                // The push array index is cast straight to GameSetting.ePushType, so entry i sets
                // push type i; any value above 0 means enabled.
                for (int i = 0; i < Packet.push.Length; i++)
                {
                    bool push = Packet.push[i] > 0 ? true : false;
                    NrTSingleton<GameSetting>.Instance.set_push((GameSetting.ePushType)i, push);
                }

                NDebug.Log("로그인 성공 : " + Packet.UserID + " MasterLevel : " + Packet.MasterLevel);
                NrTSingleton<MailDetector>.Instance.checkNewMail();

                // set relogin data for auto relogin.
                NrTSingleton<CAutoRelogin>.Instance.SetActivity(true);
                // Relogin data takes the UID and auth key from CUser and LoginStageWorker as they
                // are after login, for later use by CAutoRelogin.
                CAutoRelogin.ReloginData kReloginData = new CAutoRelogin.ReloginData();
                kReloginData.uid = NrTSingleton<CUser>.Instance.UID;
                kReloginData.authkey = NrTSingleton<LoginStageWorker>.Instance.GetAuthKey();
                NrTSingleton<CAutoRelogin>.Instance.SetReloginData(kReloginData);

                //  to notify when you receive a battle invitation from another user
                PROTOCOL.GAME.GS_INVITE_SET_NFY Send_Packet = new PROTOCOL.GAME.GS_INVITE_SET_NFY();

                // Reports the local invite setting to the server as 1 or 0 right after login.
                Send_Packet.flag = NrTSingleton<GameSetting>.Instance.get_invite() ? (byte)1 : (byte)0;
                SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_INVITE_SET_NFY, Send_Packet);

                BillingManager.Instance.InitPass = false;
            }
        }

        /// <summary>
        /// Passes the relogin result to CAutoRelogin; E_RELOGIN_FAIL and E_INVALID_AUTH_KEY both
        /// count as failure, and any other result has no case.
        /// </summary>
        static public void GS_RELOGIN_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_RELOGIN_ACK Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RELOGIN_ACK>();

            switch (Packet.Result)
            {
                case eLOGIN_RESULT.SUCCESS:
                    NrTSingleton<CAutoRelogin>.Instance.OnReloginSuccessed();
                    break;
                case eLOGIN_RESULT.E_RELOGIN_RETRY:
                    NrTSingleton<CAutoRelogin>.Instance.OnReloginRetry();
                    break;
                case eLOGIN_RESULT.E_RELOGIN_FAIL:
                    NrTSingleton<CAutoRelogin>.Instance.OnReloginFailed();
                    break;
                case eLOGIN_RESULT.E_INVALID_AUTH_KEY:
                    NrTSingleton<CAutoRelogin>.Instance.OnReloginFailed();
                    break;
            }

            // Time scale is set back to 1 whatever the result.
            UnityEngine.Time.timeScale = 1.0f;
        }

        /// <summary>
        /// Relogin data has finished syncing, so a move to the lobby stage is reserved.
        /// </summary>
        public static void GS_RELOGIN_DATA_SYNC_END_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_RELOGIN_DATA_SYNC_END_NFY Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RELOGIN_DATA_SYNC_END_NFY>();

            Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
            NDebug.Log("GS_RELOGIN_DATA_SYNC_END_NFY " + Packet.param.ToString());
        }

        /// <summary>
        /// After a relogin that was in the middle of a single-player siege battle, returns to the
        /// territory stage only when the result is SUCCESS.
        /// </summary>
        static public void GS_RELOGIN_SIEGEBATTLE_VAILD_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_RELOGIN_SIEGEBATTLE_VAILD_ACK Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_RELOGIN_SIEGEBATTLE_VAILD_ACK>();

            // 점령전 (싱글전 중 재접속 구현 - 재접속이 완료되는 패킷 받음.)
            if (Packet.Result == (int)PROTOCOL.GAME.GS_RELOGIN_SIEGEBATTLE_VAILD_ACK.eRESULT.SUCCESS)
            {
                // The stage change also needs a live battle room whose type is SIEGE_BATTLE;
                // otherwise nothing happens.
                if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.BattleType == Simulator.SimBattleRoom.eBattleType.SIEGE_BATTLE)
                    Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
            }
        }

        /// <summary>
        /// Records that the server answered, for CheckNetAlive; the packet's dummy field is only
        /// logged.
        /// </summary>
        static public void GS_KEEP_ALIVE_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_KEEP_ALIVE_ACK Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_KEEP_ALIVE_ACK>();

            CheckNetAlive.Instance.SetNetAliveResponse();

            NDebug.Log("GS_KEEP_ALIVE_ACK " + Packet.dummy.ToString());
        }

        /// <summary>
        /// Cleans up PvP UI when the community server goes down: releases button check 1, closes
        /// the type 2 message box and re-enables its buttons, then swaps an open free room dialog
        /// for the room list.
        /// </summary>
        static public void GS_COMMUNITYSRV_DOWN_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_COMMUNITYSRV_DOWN_NFY Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_COMMUNITYSRV_DOWN_NFY>();
            NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(1);

            // The box is closed and its buttons re-enabled so a box left waiting on a
            // community-server reply is not stuck.
            NrTSingleton<MessageBox>.Instance.CloseMessageBox(MessageBox.Type.MESSAGEBOX_TYPE2);
            NrTSingleton<MessageBox>.Instance.ActiveAllButton(MessageBox.Type.MESSAGEBOX_TYPE2, true);

            PVP_FreeRoomDlg _pvpRoom2 = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");
            if (_pvpRoom2 != null)
            {
                // The room list opens only if the free room dialog was actually visible; a hidden
                // dialog is left alone.
                if (_pvpRoom2.Visible)
                {
                    _pvpRoom2.Close();

                    UIFormManager.Instance.OpenUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2", TsLoadRequest.LoadType.None, "UI Root (2D)");
                }
            }

            NDebug.Log("GS_COMMUNITYSRV_DOWN_NFY " + Packet.param.ToString());
        }

        /// <summary>
        /// Applies the server's battle timing, frame length in milliseconds and frames per sync, to
        /// the simulator.
        /// </summary>
        public static void GS_INIT_SETTING_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_INIT_SETTING_NFY Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_INIT_SETTING_NFY>();
            UnityEngine.Debug.Log("GS_INIT_SETTING_NFY " + Packet.battle_frame_ms + " " + Packet.persyncframe);
            GameDef.SetSimulatorFPS(Packet.battle_frame_ms,Packet.persyncframe);
        }

        /// <summary>
        /// Rebuilds the pharmacy sell list from the packet's item ids.
        /// </summary>
        public static void GS_MARKET_SETTING_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_MARKET_SETTING_NFY Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_MARKET_SETTING_NFY>();

            NrTSingleton<ItemMake>.Instance.pharmacy_item_sells.Clear();
            // Exactly 100 entries of ItemList are read, so the array must hold at least 100; ids
            // with no item table entry are skipped, so the list can end up shorter.
            for (int inx = 0; inx < 100; ++inx)
            {
                BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(Packet.ItemList[inx]);
                if(itemInfo == null)
                    continue;

                NrTSingleton<ItemMake>.Instance.pharmacy_item_sells.Add(itemInfo);
            }
        }

        //-------------------------------------------------------------------------------------------
        // 유저 데이터 요청시 결과
        //-------------------------------------------------------------------------------------------
        public static void GS_TERRITORYINFO_NFY(NkDeserializePacket kDeserializePacket)
        {
            // Copies the packet's territory fields into a TERRITORY_INFO, resets the territory and
            // the managers tied to it, and then loads that info.
            PROTOCOL.GAME.GS_TERRITORYINFO_NFY Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_TERRITORYINFO_NFY>();
            PROTOCOL.COMMON.TERRITORY_INFO kTerritoryInfo = new PROTOCOL.COMMON.TERRITORY_INFO();

            kTerritoryInfo.i16MapUniq = Packet.MapUniq;
            kTerritoryInfo.i32Score = Packet.Score;
            kTerritoryInfo.i32Rice = Packet.Rice;
            kTerritoryInfo.i32Tree = Packet.Tree;
            kTerritoryInfo.i32Stone = Packet.Stone;
            kTerritoryInfo.i32Iron = Packet.Iron;
            kTerritoryInfo.i16Prisoner = Packet.Prisoner;
            kTerritoryInfo.i64GuardTime = Packet.GuardTime;
            kTerritoryInfo.isDestory = Packet.IsDestroy;
            kTerritoryInfo.HorseNum = Packet.HorseNum;
            kTerritoryInfo.deposit_resource = Packet.deposit_resource;
            kTerritoryInfo.i8TerritoryChange = Packet.i8TerritoryChange;
            kTerritoryInfo.i8AddWorkerCount = Packet.i8AddWorkerCount;

            // 접속한 시간 정보 입력
            NrTSingleton<CUser>.Instance.DayPlayTimeMinute = Packet.DayPlayTimeMinute;

            NDebug.Log(string.Format("ACK.IsDestroy = {0}", Packet.IsDestroy));

            // A guard time above 0 is relative and becomes absolute here, for example 300 plus the
            // current server time; 0 or less stays as it is.
            if (kTerritoryInfo.i64GuardTime > 0)
            {
                kTerritoryInfo.i64GuardTime += PublicMethod.GetServerCurTime();
            }

            // Initialize runs before SetTerritory so the new info lands on a cleared territory.
            NrTSingleton<CTerritory>.Instance.Initialize();
            NrTSingleton<CTerritory>.Instance.SetTerritory(kTerritoryInfo);

            // 미션 초기화
            NrTSingleton<QuestManager>.Instance.Clear();
            // 업적 초기화
            NrTSingleton<CAchievement>.Instance.Clear();
            // NPC 가이드
            NrTSingleton<NpcGuide>.Instance.Clear();

            NrTSingleton<CSiegeMission>.Instance.Clear();

            NrTSingleton<CPvPAchievement>.Instance.Clear();

			NrTSingleton<BattleRecordManager>.Instance.clear();

            // 강제 인장영지를 위한 봉신 고용계약서
            NrTSingleton<CashTerritoryWorker>.Instance.Set(Packet.cashWorkerExpireDate);

            // Reports a cohort for whether a cash worker is held, using the state just set by
            // CashTerritoryWorker.Set.
            MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.Cohort(
                    NrTSingleton<CashTerritoryWorker>.Instance.haveWorker() ? (int)FiveRocksEventManager.COHORTS.WORKER : (int)FiveRocksEventManager.COHORTS.NONE_WORKER,
                    "보유장인 수");

            NDebug.Log("영지정보 받음");
        }

        //---------------------------------------------------------------------------
        // 영지의 건물/유닛 리스트 데이터
        //---------------------------------------------------------------------------
        public static void GS_ALL_OBJLIST_NFY(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_ALL_OBJLIST_NFY Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_ALL_OBJLIST_NFY>();

            // 건물스트럭쳐 구성
            for (int bCount = 0; bCount < Packet.BuildCnt; bCount++)
            {
                // Records are read in the order buildings, units, works, item works, item wait
                // queue, disposable units, so the loops must stay in this order to match the wire
                // layout.
                PROTOCOL.COMMON.BUILD_INFO kNewBuildInfo = kDeserializePacket.GetPacket<PROTOCOL.COMMON.BUILD_INFO>();
                NrTSingleton<CTerritory>.Instance.AddBuilding(kNewBuildInfo);
            }

            // 유닛스트럭쳐 구성
            for (int uCount = 0; uCount < Packet.UnitCnt; ++uCount)
            {
                PROTOCOL.COMMON.UNIT_INFO unit = kDeserializePacket.GetPacket<PROTOCOL.COMMON.UNIT_INFO>();
                NrTSingleton<CTerritory>.Instance.AddUnitGroup(unit);
            }
            // Runs after all units are added, so it sees the complete unit set.
            NrTSingleton<AutoUnitMakeManager>.Instance.init_unit_objects();

            for (int wCount = 0; wCount < Packet.WorkCnt; wCount++)
            {
                PROTOCOL.COMMON.WORK_INFO work = kDeserializePacket.GetPacket<PROTOCOL.COMMON.WORK_INFO>();

                // Complete time comes relative and is made absolute with the current server time,
                // for example 120 becomes now plus 120.
                work.i64CompleteTime += PublicMethod.GetServerCurTime();

                CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(work.i64Target_IDX);
                // A work whose target building is unknown is skipped, but its record was already
                // read above, so later reads stay in step.
                if (null == building)
                    continue;

                building.SetWork(work.i64IDX,
                                 work.i64UID,
                                 work.i64Target_IDX,
                                 work.i32Kind,
                                 work.i32SkillKind,
                                 work.uiCommandType,
                                 work.i64CompleteTime,
                                 work.i8Prisoner > 0 ? true : false,
                                 work.CASH_WORKER > 0 ? true : false);

                // Only the upgrade and cash upgrade command types put the building into UPGRADING
                // status.
                if ((work.uiCommandType == GameDef.eCOMMAND_TYPE.COMMAND_TYPE_UPGRADE) ||
                    (work.uiCommandType == GameDef.eCOMMAND_TYPE.COMMAND_TYPE_CASH_UPGRADE))
                {
                    building.SetStatus(CTerritoryBuilding.Status.UPGRADING);
                }

                // Repair works are also registered as workers on the territory, in addition to the
                // building's SetWork.
                if (work.uiCommandType == GameDef.eCOMMAND_TYPE.COMMAND_TYPE_REPAIR)
                {
                    NrTSingleton<CTerritory>.Instance.NO_SetWorker(work.i64IDX,
                                 work.i64Target_IDX,
                                 work.i32Kind,
                                 work.i32SkillKind,
                                 work.uiCommandType,
                                 work.i64CompleteTime,
                                 work.i8Prisoner > 0 ? true : false,
                                 work.CASH_WORKER > 0 ? true : false);
                }
            }

            for (int wCount = 0; wCount < Packet.ItemWorkCnt; wCount++)
            {
                PROTOCOL.COMMON.ITEM_WORK_INFO work = kDeserializePacket.GetPacket<PROTOCOL.COMMON.ITEM_WORK_INFO>();

                // Item work completion times get the same relative-to-absolute conversion as
                // building works.
                work.i64CompleteTime += PublicMethod.GetServerCurTime();

                NrTSingleton<ItemMake>.Instance.SetWork(work.i64IDX,
                                                        work.i64UID,
                                                        work.i32Kind,
                                                        work.i64CompleteTime);
            }

            for (int wCount = 0; wCount < Packet.ItemWaitQueCnt; wCount++)
            {
                PROTOCOL.COMMON.ITEM_WAITQUE_INFO itemWaitQue = kDeserializePacket.GetPacket<PROTOCOL.COMMON.ITEM_WAITQUE_INFO>();

                // The count is narrowed to short, so values above short's range do not survive the
                // cast.
                NrTSingleton<ItemMake>.Instance.SetItemWaitQue(itemWaitQue.i32Kind,
                                                                (short)itemWaitQue.i32Cnt,
                                                                itemWaitQue.i64FirstRegTime);

            }

            System.Collections.Generic.List<PROTOCOL.COMMON.CONQUEST_TARGET_INFO> conquest_target_info_list = new System.Collections.Generic.List<PROTOCOL.COMMON.CONQUEST_TARGET_INFO>();

            // Exactly 7 conquest target entries are copied, so the packet's array must hold at
            // least 7.
            for (int inx = 0; inx < 7; inx++)
            {
                conquest_target_info_list.Add(Packet.conquest_target_info[inx]);
            }



            NrTSingleton<ConquestWorker>.Instance.Set((GameDef.eCONQUEST_STATE)Packet.conquest_state,
                                                      Packet.conquest_finishtime,
                                                      Packet.conquest_step,
                                                      Packet.conquest_rewardCnt,
                                                      Packet.conquest_rewardDate,
                                                      Packet.conquest_rewardMax,
                                                      Packet.conquest_coolTime,
                                                      Packet.conquest_next_resetTime,
                                                      conquest_target_info_list);

            for (int i = 0; i < Packet.disposableUnitCnt; i++)
            {
                PROTOCOL.COMMON.DISPOSABLE_UNIT_INFO context = kDeserializePacket.GetPacket<PROTOCOL.COMMON.DISPOSABLE_UNIT_INFO>();
                NrTSingleton<CTerritory>.Instance.AddDisposableUnit(context.unitKind, context.unitCount);
            }

            NDebug.Log("건물정보 받음 : " + Packet.BuildCnt);
            NDebug.Log("유닛정보 받음 : " + Packet.UnitCnt);
            NDebug.Log("진행중인 작업정보 받음 : " + Packet.WorkCnt);
            NDebug.Log("아이템예약 작업정보 받음 : " + Packet.ItemWaitQueCnt);
            NDebug.Log("1회용 유닛정보 받음 : " + Packet.disposableUnitCnt);
            NrTSingleton<RankingManager>.Instance.Clear();

            CTerritory territoy = NrTSingleton<CTerritory>.Instance;
            // Set only after every building, unit and work record above has been applied.
            territoy.AllDataReceived = true;

            NrTSingleton<CampUnitPlan>.Instance.UpdateCampUnitPlanFromTerritory();

            // 첫조우 탐험 관련
            NrTSingleton<NewArrivalsPromotion>.Instance.InitOldEncounters();
            NrTSingleton<MainDlgButtonManager>.Instance.InitOldEncounters();
            NrTSingleton<PvPMainDlgButtonManager>.Instance.InitOldEncounters();

            UnityEngine.GameObject goFrameWork = UnityEngine.GameObject.Find("@MainFrameWork");
            MainFramework mainFramework = goFrameWork.GetComponent<MainFramework>();
            // The steps from here to the end need MainFramework, so a missing component skips all
            // of them.
            if (null == mainFramework)
                return;

            mainFramework.RegisterGCM();


            // 올 유저의 Notice 창 띄우기
            if (mainFramework.IsNoticeList == true)
            {
                NoticeView noticeView = new NoticeView();
                noticeView.OnOpenNoticeView();
            }


            if (NrTSingleton<CUser>.Instance.EventFlag == (int)CUser.eEventFlag.CBT_USER)
            {
                UIFormManager.Instance.OpenUIForm<CBTNoticeDlg>("CBTNotice_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
            }

            // 아군정보 셋팅
            NrTSingleton<OwnedGenerals>.Instance.refresh();

            // When this load ends a server move, the flag is cleared first and the server is told
            // the move is complete, with the saved chief UID and room id.
            if (GlobalFunc.isMovingServer == true)
            {
                DebugMSG.Log("GS_ALL_OBJLIST_NFY - 서버 이동 완료");

                // 영지 정보 받은 후에 이동 처리
                GlobalFunc.isMovingServer = false;

                // 게임 서버 변경 완료 패킷 전송 - 현재 ChiefUID를 전송해서 서버에서 체크 처리해야 함.
                PROTOCOL.GAME.GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY kPacket = new PROTOCOL.GAME.GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY();
                kPacket.i64ChiefUID = GlobalFunc.init_cuid;
                kPacket.i32RoomID = GlobalFunc.init_rid;
                SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY, kPacket);

                DebugMSG.Log("GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY - SEND");
            }

            // A PvP quest result saved before a disconnect is sent again after reload, only when
            // the saved key exists and the PvP quest check passes.
            if (UnityEngine.PlayerPrefs.HasKey("Complete_Quest_BeforeDisconnect") == true &&
                GlobalFunc.Is_PVP_Quest_Complete() == true)
            {
                UnityEngine.PlayerPrefs.SetInt("Complete_Quest_BeforeDisconnect", 1);
                UnityEngine.PlayerPrefs.Save();

                PROTOCOL.GAME.GS_PVP_QUEST_BATTLE_RELOGIN_RESULT_SET_REQ kPacket = new PROTOCOL.GAME.GS_PVP_QUEST_BATTLE_RELOGIN_RESULT_SET_REQ();

                // The quest number string saved locally is split into package, group and quest
                // kinds by QuestManager's parsers.
                string strQuest = UnityEngine.PlayerPrefs.GetString("Complete_Quest_Number");
                kPacket.QuestPackageKind = QuestManager.ParseQuestPackageKind(strQuest);
                kPacket.QuestGroupKind = QuestManager.ParseQuestGroupKind(strQuest);
                kPacket.QuestKind = QuestManager.ParseQuestKind(strQuest);
                kPacket.Complete = (byte)UnityEngine.PlayerPrefs.GetInt("Complete_Quest_Status");
                // Resources taken and building destroy rate are sent as 0; only the quest identity
                // and completion status come from saved data.
                kPacket.TakeRice = 0;
                kPacket.TakeTree = 0;
                kPacket.BuildingDestroyRate = 0;

                SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_QUEST_BATTLE_RELOGIN_RESULT_SET_REQ, kPacket);
            }
        }

        /// <summary>
        /// Undoes a cancelled building command on the client: a cancelled build removes the
        /// building, other cancels return it to BUILDED, and then resources, UI, the local push and
        /// the building's work record are updated.
        /// </summary>
        public static void GS_COMMAND_CANCEL_ACK(NkDeserializePacket kDeserializePacket)
        {
            PROTOCOL.GAME.GS_COMMAND_CANCEL_ACK Packet = kDeserializePacket.GetPacket<PROTOCOL.GAME.GS_COMMAND_CANCEL_ACK>();

            // A failed result is only logged; the building and resources are not touched.
            if (Packet.Result != (int)GameDef.RESULT.SUCCESS)
            {
                NDebug.Log("GS_COMMAND_CANCEL_ACK result:" + Packet.Result);
                return;
            }

            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(Packet.BIDX);
            if (null == building)
                return;

            if (Packet.CommandType == GameDef.eCOMMAND_TYPE.COMMAND_TYPE_BUILD)
            {
                NDebug.Log("건설취소 패킷 받음");
                NrTSingleton<CTerritory>.Instance.DeleteBuilding(building.IDX);
                // The remaining build count is recomputed after the delete so it includes the
                // removed building.
                NrTSingleton<CTerritory>.Instance.SetTotalRemainBuildingCount();
            }
            else if (Packet.CommandType == GameDef.eCOMMAND_TYPE.COMMAND_TYPE_BUILDING_UPGRADE)
            {
                building.SetStatus(CTerritoryBuilding.Status.BUILDED);
                building.ChangeGameObject();
            }
            else if (Packet.CommandType == GameDef.eCOMMAND_TYPE.COMMAND_TYPE_CLOSEDOWN)
            {
                building.SetStatus(CTerritoryBuilding.Status.BUILDED);
                building.ChangeGameObject();
            }
            else if (Packet.CommandType == GameDef.eCOMMAND_TYPE.COMMAND_TYPE_BUILDING_REPAIR)
            {
                building.SetStatus(CTerritoryBuilding.Status.BUILDED);
                building.ChangeGameObject();
            }

            // Resource totals are replaced with the packet's values rather than adjusted locally.
            NrTSingleton<CTerritory>.Instance.SetResources(Packet.Rice,
                                                           Packet.Tree,
                                                           Packet.Stone,
                                                           Packet.Iron);

            NrTSingleton<CTerritory>.Instance.UpdateMainResourceUI();

            // The selection UI is shown again only for cancelled upgrades; a cancelled build's
            // building is already deleted.
            if (Packet.CommandType == GameDef.eCOMMAND_TYPE.COMMAND_TYPE_BUILDING_UPGRADE)
                NrTSingleton<CTerritory>.Instance.ShowSelectBuildingUI(Packet.BIDX);


            if (Packet.CommandType == GameDef.eCOMMAND_TYPE.COMMAND_TYPE_BUILD ||
                Packet.CommandType == GameDef.eCOMMAND_TYPE.COMMAND_TYPE_BUILDING_UPGRADE)
            {
                // The work index is read here for the local notification before WorkClear runs
                // below; the building object is still in hand for a cancelled build even after its
                // deletion.
                GlobalFunc.CancelLocalPush((int)building.GetWorkIdx());
            }

            building.WorkClear();

            if (Packet.CommandType == GameDef.eCOMMAND_TYPE.COMMAND_TYPE_BUILDING_UPGRADE ||
                Packet.CommandType == GameDef.eCOMMAND_TYPE.COMMAND_TYPE_CLOSEDOWN)
            {
                // Camp units are repositioned only when the building is a camp or the kingdom and
                // the cancelled command was an upgrade or closedown.
                if (BaseTable.TableBuildingInfo.IsCamp(building.kind) ||
                    building.kind == (int)BaseTable.TableBuildingInfo.Kind.KINGDOM)
                {
                    NrTSingleton<CTerritory>.Instance.RepositionCampUnit();
                }
            }
        }
    }
}
