/*
 * Fills a PvP loading screen with up to four player slots and the separators between them.
 * BindUIControls must run first: it finds four player slots and three separator slots by child
 * name and hides them. InitLoadingData then sets the map title and calls SetPlayer. SetPlayer
 * filters the players and groups them by team, places them in consecutive slots, and fills each
 * slot's name, team label and color, portrait, grade icon and frame. Portrait atlas prefab names
 * are collected into a ';'-separated list, which UnloadBundle unloads when Delete runs.
 */
using UnityEngine;
using System;
using ValtaNix;
using System.Collections.Generic;
using System.Text;
using System.IO;

public class PVP_LoadingDlg : UIForm
{
    /// <summary>
    /// Holds the widgets of one player slot and fills them; it also records the prefab names of
    /// atlases it loads until Get_BundlePath drains them.
    /// </summary>
    public class PVP_Loading_Info_UI
    {
        public Transform Trans_Player = null;
        public UISprite Sprite_SelectGeneral = null;
        public UISprite Sprite_UserGrade = null;
        public UILabel Label_SelectGeneral_Nation = null;
        public UILabel Label_UserName = null;
        public UILabel Label_UserState = null;
        public Transform Trans_Frame = null;
        public Transform Trans_RewardFrame = null;
        public UISprite Sprite_RewardFrame_Up = null;
        public UISprite Sprite_RewardFrame_Down = null;

        /// <summary>
        /// Scratch buffer for the atlas resource path, reset on each LoadAtlas call.
        /// </summary>
        StringBuilder _sbTemp = new StringBuilder();
        /// <summary>
        /// Collects "&lt;atlas&gt;.prefab" names appended by LoadAtlas; LoadAtlas does not reset
        /// it, so names from several loads run together until Get_BundlePath is called.
        /// </summary>
        StringBuilder _sbFileName = new StringBuilder();

        /// <summary>
        /// Returns the collected prefab names and clears the buffer, so a second call right after
        /// returns an empty string.
        /// </summary>
        public string Get_BundlePath()
        {
            string strTemp = _sbFileName.ToString();
            _sbFileName.Length = 0;
            return strTemp;
        }

        public void Set_UserNickName(char[] a_strNickName)
        {
            string strTemp = TKString.NEWString(a_strNickName);
            Label_UserName.text = strTemp;
        }

        /// <summary>
        /// The state label shows the team number, a space and a localized word, e.g. team 2 gives
        /// "2 " followed by that text; the color goes on the name label, not the state label.
        /// </summary>
        public void Set_UserTeamInfo(int a_nTeamNum, Color a_TeamColor)
        {
            string strTeam = NTextManager.Instance.GetText("interface", 691);
            string strTemp = string.Format("{0} {1}", a_nTeamNum, strTeam);

            Label_UserState.text = strTemp;
            Label_UserName.color = a_TeamColor;
        }

        /// <summary>
        /// A kind of zero or below falls back to a fixed table index so a portrait can still be
        /// looked up. Both the atlas name and the sprite name come from the row's pot_image; when
        /// the row is missing, the portrait and nation label keep their state, which is hidden
        /// after binding.
        /// </summary>
        public void Set_Portrait_SelectInfo(int a_nSelectGeneral_Kind)
        {
            int iPortraitIndex = a_nSelectGeneral_Kind;
            if (iPortraitIndex <= 0)
                iPortraitIndex = 777;

            BaseTable.NrPvPMakeUnitInfo kInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(iPortraitIndex, GameDef.eBattleType.pvp);            
            if (null != kInfo)
            {
                string strFileName = kInfo.pot_image;
                string strImageName = kInfo.pot_image;
                string strAtlasPath = "ArtResources/UI/QuestPortrait";
                LoadAtlas(strAtlasPath, strFileName, strImageName, Sprite_SelectGeneral);
                Label_SelectGeneral_Nation.text = NTextManager.Instance.GetText("PvP", kInfo.text_nation, string.Empty);
                Label_SelectGeneral_Nation.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// A previous-season grade of zero shows the plain frame. Any other grade looks up its tier
        /// row and shows the reward frame with that row's sprite on both the upper and lower
        /// sprite; if the row is missing, frame visibility is left unchanged.
        /// </summary>
        public void Set_Frame(int BeforeSeasonGrade)
        {
            if (BeforeSeasonGrade == 0)
            {
                NDebug.Log("클베 유저가 아닙니다");
                Set_ActiveFrame(false);
                return;
            }
            BaseTable.NrPvPMMR kInfo = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(BeforeSeasonGrade);
            if( null == kInfo )
            {
                NDebug.LogError("잘못된 값입니다");
                return;
            }
            Set_ActiveFrame(true);

            string strName = kInfo.tier_frame_name;
            Sprite_RewardFrame_Up.spriteName = strName;
            Sprite_RewardFrame_Down.spriteName = strName;
        }

        /// <summary>
        /// Exactly one of the reward frame and the plain frame is visible after this call.
        /// </summary>
        public void Set_ActiveFrame( bool a_bIsActive )
        {
            Trans_RewardFrame.gameObject.SetActive(a_bIsActive);
            Trans_Frame.gameObject.SetActive(!a_bIsActive);
        }

        /// <summary>
        /// When the slot's UID matches the local user, the grade kept on the local user object
        /// replaces the passed one. A negative grade or a missing table row leaves the icon as it
        /// was, which is hidden after binding.
        /// </summary>
        public void Set_Grade_Info( bool a_bIsActive, int a_nGrade, long a_nUID )
        {
            if ( a_bIsActive )
            {
                if (a_nGrade < 0)
                {
                    Debug.LogError("잘못된 그레이드값 들어왔음 : " + a_nGrade);
                    return;
                }

                int Grade = a_nGrade;

                if(a_nUID == NrTSingleton<CUser>.Instance.UID )
                {
                    Grade = NrTSingleton<CUser>.Instance.Grade;
                }

                BaseTable.NrPvPMMR kInfo = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(Grade);
                if( null == kInfo )
                {
                    Debug.LogError("mmr_info가 널값");
                    return;
                }

                Sprite_UserGrade.gameObject.SetActive(true);
                Sprite_UserGrade.spriteName = kInfo.spritename;
            }
            else
            {
                Sprite_UserGrade.gameObject.SetActive(false);    
            }
        }

        /// <summary>
        /// Builds "path/atlasName" as the resource path and loads it. The prefab name is recorded
        /// before loading, so it is kept even when the load or the UIAtlas lookup fails. On success
        /// the sprite gets the atlas and image name and is shown.
        /// </summary>
        bool LoadAtlas(string a_strFilePath, string a_strAtlasName, string a_strImageName, UISprite a_Sprite)
        {
            _sbTemp.Length = 0;
            _sbTemp.AppendFormat("{0}/{1}", a_strFilePath, a_strAtlasName);

            _sbFileName.AppendFormat("{0}.prefab", a_strAtlasName);

            GameObject clone = TsLoaderManager.Instance.Load_Object(_sbTemp.ToString(), TsLoadRequest.LoadType.None);
            if (clone == null) { NDebug.LogError("로드한 오브젝트가 null 입니다."); return false; }

            UIAtlas objAtlas = clone.GetComponent<UIAtlas>();
            if (objAtlas == null) { NDebug.LogError("로드한 오브젝트의 Atlas가 null 입니다."); return false; }

            a_Sprite.atlas = objAtlas;
            a_Sprite.spriteName = a_strImageName;
            a_Sprite.gameObject.SetActive(true);

            return true;
        }
    }

    /// <summary>
    /// One separator between two neighboring player slots; Set_VS_Active shows either Trans_AL or
    /// Trans_VS, never both.
    /// </summary>
    public class PVP_Loading_Status
    {
        public Transform Trans_AL = null;
        public Transform Trans_VS = null;
    }

    public class PVP_LoadingUserInfo
    {
        /// <summary>
        /// One-based position of the player in the array passed to SetPlayer, counting entries that
        /// were filtered out; used as the color index outside observe mode.
        /// </summary>
        public int m_nOriginalIndex;

        public PROTOCOL.COMMON.PVP_USER_INFO userinfo;
    }

    /// <summary>
    /// Three separators sit between the four player slots.
    /// </summary>
    private const int Max_Status = 3;
    Transform Trans_Info = null;
    UILabel Label_MapName = null;
    UILabel Label_StateMessage = null;

    /// <summary>
    /// ';'-separated list of prefab names to unload; empty entries can occur and UnloadBundle skips
    /// them.
    /// </summary>
    StringBuilder m_sbBundlePath = new StringBuilder();

    List<PVP_Loading_Info_UI> m_listLoadingInfo_UI = new List<PVP_Loading_Info_UI>();
    List<PVP_Loading_Status> m_listStatus = new List<PVP_Loading_Status>();

    /// <summary>
    /// A player's place as computed by GetTeamListInfo: which team group and which position inside
    /// that group.
    /// </summary>
    struct tTeamInfo
    {
        public long     i64UID;
        public int      iTeamIdx;
        public int      iPlayerIdx;
    }

    /// <summary>
    /// Team of the previously placed player while SetPlayer walks the slots; Set_VS_Active compares
    /// against it to choose VS or AL.
    /// </summary>
    int m_nBeforeTeam = 0;

    public PVP_LoadingDlg()
    {

    }


    /// <summary>
    /// Children are looked up non-recursively by fixed names, and the D2 format yields Player01 to
    /// Player04 and Sprite_AL01 to Sprite_VS03. Every slot, grade icon, portrait, nation label and
    /// separator starts hidden, so only what SetPlayer fills becomes visible.
    /// </summary>
    public override void BindUIControls()
    {
        Trans_Info =  NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

        BindControl<UILabel>(Trans_Info, ref Label_MapName, "Label_Title");
        BindControl<UILabel>(Trans_Info, ref Label_StateMessage, "Label_Replay");

        Transform trans_Base = NkUtil.GetChildNoRecursive(UIObject.transform, "Text");

        for (int i = 0; i < 4; i++)
        {
            PVP_Loading_Info_UI uiControl = new PVP_Loading_Info_UI();
            string StrTemp = string.Format("Player{0:D2}", (i + 1));
            uiControl.Trans_Player = NkUtil.GetChildNoRecursive(trans_Base, StrTemp);
            uiControl.Trans_Player.gameObject.SetActive(false);
            uiControl.Trans_Frame = NkUtil.GetChildNoRecursive(uiControl.Trans_Player, "Sprite_Frame");
            uiControl.Trans_RewardFrame = NkUtil.GetChildNoRecursive(uiControl.Trans_Player, "Frame_Reward");
            BindControl<UISprite>(uiControl.Trans_Player, ref uiControl.Sprite_RewardFrame_Up, "Sprite_Up");
            BindControl<UISprite>(uiControl.Trans_Player, ref uiControl.Sprite_RewardFrame_Down, "Sprite_Down");

            BindControl<UISprite>(uiControl.Trans_Player, ref uiControl.Sprite_UserGrade, "Sprite_PlayerLevel");
            uiControl.Sprite_UserGrade.gameObject.SetActive(false);

            BindControl<UISprite>(uiControl.Trans_Player, ref uiControl.Sprite_SelectGeneral, "Select_General");
            uiControl.Sprite_SelectGeneral.gameObject.SetActive(false);

            // The nation label is searched under the portrait sprite rather than the player root,
            // so Select_General has to be bound before this line.
            BindControl<UILabel>(uiControl.Sprite_SelectGeneral.transform, ref uiControl.Label_SelectGeneral_Nation, "Label_Nation");
            uiControl.Label_SelectGeneral_Nation.gameObject.SetActive(false);

            BindControl<UILabel>(uiControl.Trans_Player, ref uiControl.Label_UserName, "Label_Name");
            BindControl<UILabel>(uiControl.Trans_Player, ref uiControl.Label_UserState, "Label_Percentage");

            m_listLoadingInfo_UI.Add(uiControl);
        }

        for (int i = 0; i < Max_Status; i++)
        {
            PVP_Loading_Status uiControl = new PVP_Loading_Status();
            string StrTemp_AL = string.Format("Sprite_AL{0:D2}", (i + 1));
            string StrTemp_VS = string.Format("Sprite_VS{0:D2}", (i + 1));

            uiControl.Trans_AL = NkUtil.GetChildNoRecursive(trans_Base, StrTemp_AL);
            uiControl.Trans_AL.gameObject.SetActive(false);

            uiControl.Trans_VS = NkUtil.GetChildNoRecursive(trans_Base, StrTemp_VS);
            uiControl.Trans_VS.gameObject.SetActive(false);

            m_listStatus.Add(uiControl);
        }
    }


    public override void BindUIEvents()
    {
    }


    public override void Init()
    {
        base.Init();
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    public override void Delete()
    {
        // Base cleanup runs first, then every recorded atlas prefab is unloaded.
        base.Delete();
        UnloadBundle();
    }

    /// <summary>
    /// Splits the recorded list on ';' and skips empty entries; the trailing separator always
    /// leaves at least one. Each remaining entry is unloaded by its lowercase file name. Clearing
    /// the builder afterward keeps a second call from unloading the same names again.
    /// </summary>
    public void UnloadBundle()
    {
        string strBundlePath = m_sbBundlePath.ToString();
        string[] split = strBundlePath.Split(';');
        for (int i = 0; i < split.Length; i++)
        {
            if (!string.IsNullOrEmpty(split[i]))
            {
                TsLoaderManager.Instance.Unload(Path.GetFileName(split[i]).ToLower());
            }
        }
        m_sbBundlePath.Length = 0;
    }

    public void InitLoadingData( int groundMapKind, PROTOCOL.COMMON.PVP_USER_INFO[] userinfos, bool GradeActive )
    {
        // Resetting the previous team keeps an earlier fill from affecting the separator choices.
        m_nBeforeTeam = 0;

        SetTitle(groundMapKind);
        SetPlayer(userinfos, GradeActive);
    }

    /// <summary>
    /// Shows or hides the bottom loading spinner, then shows the spinner message.
    /// </summary>
    public void ShowLoadingSpin(bool a_bIsActive)
    {
        GlobalFunc.ShowLoadingSpin(a_bIsActive, LoadingAniDlg.eMode.BOTTOM, false);
        GlobalFunc.ShowLoadingSpinMsg();
    }

    /// <summary>
    /// Places the sorted players in consecutive slots starting at LoadingPosnum, so the slot index
    /// i runs ahead of unit_list_index by that offset. The slot list has four entries, so it can
    /// hold at most four sorted players.
    /// </summary>
    public void SetPlayer( PROTOCOL.COMMON.PVP_USER_INFO[] userinfos, bool isGradeActive )
    {     
        List<PVP_LoadingUserInfo> unit_list = Get_Sort_UserInfo(userinfos);

        int LoadingPosnum = 0;
        if (unit_list.Count <= 2) // 1vs1 일때 1 2번 슬롯에 표시함.
            LoadingPosnum = 1;

        Dictionary<byte, List<PROTOCOL.COMMON.PVP_USER_INFO>> TeamUserList = GetTeamList(unit_list);

        int iTeamCount = 0;
        foreach (List<PROTOCOL.COMMON.PVP_USER_INFO> sublist in TeamUserList.Values)
        {
            if (sublist.Count >= 2)
            {
                iTeamCount++;
            }
        }
        // Counts as multi-team when any team has two or more players; teams of 2 and 1 qualify, a
        // 1vs1 does not.
        bool bIsMultiTeam = (iTeamCount >= 1);
        
        int unit_list_index = 0;
        for ( int i = LoadingPosnum; i < unit_list.Count + LoadingPosnum; i++)
        {
            PROTOCOL.COMMON.PVP_USER_INFO userinfo = unit_list[unit_list_index].userinfo;

            // The separator set here sits just before slot i, and a list position of 0 only
            // records the team.
            Set_VS_Active(i, unit_list_index, userinfo.Team);

            // 팀 인덱스 구하기
            tTeamInfo tInfo = GetTeamInfo(userinfo.UID, TeamUserList);

            m_listLoadingInfo_UI[i].Trans_Player.gameObject.SetActive(true);

            m_listLoadingInfo_UI[i].Set_UserNickName(userinfo.NickName);
            m_listLoadingInfo_UI[i].Set_UserTeamInfo(userinfo.Team, TeamColorSetting(bIsMultiTeam, tInfo, unit_list[unit_list_index]));
            m_listLoadingInfo_UI[i].Set_Portrait_SelectInfo(userinfo.Kind);

            // Drains the portrait atlas name collected by Set_Portrait_SelectInfo into the bundle
            // list; an empty name adds nothing.
            Get_BundlePath(m_listLoadingInfo_UI[i].Get_BundlePath());

            // Appends whatever is left in the slot's buffer plus a separator, which adds an empty
            // entry when the buffer was already drained; UnloadBundle skips such entries.
            m_sbBundlePath.AppendFormat("{0};", m_listLoadingInfo_UI[i].Get_BundlePath());

            m_listLoadingInfo_UI[i].Set_Grade_Info(isGradeActive, userinfo.Grade, userinfo.UID);

            m_listLoadingInfo_UI[i].Set_Frame(userinfo.BeforeSeasonGrade);
            
            // Set_Grade_Info and Set_Frame call no LoadAtlas, so this drain finds an empty buffer
            // and adds nothing.
            Get_BundlePath(m_listLoadingInfo_UI[i].Get_BundlePath());
            ++unit_list_index;
        }
    }


    /// <summary>
    /// Adds a non-empty path followed by ';' and ignores null or empty input.
    /// </summary>
    void Get_BundlePath(string a_strPath)
    {
        if (string.IsNullOrEmpty(a_strPath))
            return;

        m_sbBundlePath.AppendFormat("{0};", a_strPath);
    }

    /// <summary>
    /// Rebuilds the team positions on every call and searches them by UID; a UID that is not found
    /// yields all-zero fields, that is team 0, player 0.
    /// </summary>
    tTeamInfo GetTeamInfo( long i64UID, Dictionary<byte,List<PROTOCOL.COMMON.PVP_USER_INFO>> TeamUserList )
    {
        List<tTeamInfo> TeamInfoList = GetTeamListInfo(TeamUserList);
        for(int i=0; i<TeamInfoList.Count; ++i)
        {
            if (TeamInfoList[i].i64UID == i64UID)
            {
                return TeamInfoList[i];
            }
        }
        return new tTeamInfo();
    }

    /// <summary>
    /// Team indexes count groups from 0 in the dictionary's enumeration order, and player indexes
    /// restart at 0 in each group; groups [A, B] and [C] give A (0,0), B (0,1), C (1,0).
    /// </summary>
    List<tTeamInfo> GetTeamListInfo(Dictionary<byte,List<PROTOCOL.COMMON.PVP_USER_INFO>> TeamUserList)
    {
        int iPlayerIdx = 0;
        int iTeamIdx = 0;

        List<tTeamInfo> TeamInfoList = new List<tTeamInfo>();

        foreach (List<PROTOCOL.COMMON.PVP_USER_INFO> sublist in TeamUserList.Values)
        {
            iPlayerIdx = 0;

            for (int i = 0; i < sublist.Count; ++i)
            {
                tTeamInfo Info = new tTeamInfo();
                Info.iPlayerIdx = iPlayerIdx;
                Info.iTeamIdx = iTeamIdx;
                Info.i64UID = sublist[i].UID;

                TeamInfoList.Add(Info);

                ++iPlayerIdx;
            }

            ++iTeamIdx;
        }

        return TeamInfoList;
    }

    /// <summary>
    /// Groups players by team number, keeping their order within each team.
    /// </summary>
    Dictionary<byte, List<PROTOCOL.COMMON.PVP_USER_INFO>> GetTeamList(List<PVP_LoadingUserInfo> LoadingList)
    {
        Dictionary<byte, List<PROTOCOL.COMMON.PVP_USER_INFO>> TempUserInfo = new Dictionary<byte, List<PROTOCOL.COMMON.PVP_USER_INFO>>();

        for (int i = 0; i < LoadingList.Count; ++i)
        {
            PROTOCOL.COMMON.PVP_USER_INFO userinfo = LoadingList[i].userinfo;

            if (TempUserInfo.ContainsKey(userinfo.Team))
            {
                TempUserInfo[userinfo.Team].Add(userinfo);
            }
            else
            {
                List<PROTOCOL.COMMON.PVP_USER_INFO> subList = new List<PROTOCOL.COMMON.PVP_USER_INFO>();
                subList.Add(userinfo);
                TempUserInfo.Add(userinfo.Team, subList);
            }
        }

        return TempUserInfo;
    }

    /// <summary>
    /// Keeps entries with a positive UID.
    /// </summary>
    List<PVP_LoadingUserInfo> GetUserPlayerList(List<PVP_LoadingUserInfo> LoadingList)
    {
        List<PVP_LoadingUserInfo> TempUserInfo = new List<PVP_LoadingUserInfo>();

        for (int i = 0; i < LoadingList.Count; ++i)
        {
            if (LoadingList[i].userinfo.UID > 0)
            {
                TempUserInfo.Add(LoadingList[i]);
            }
        }
        
        return TempUserInfo;
    }

    /// <summary>
    /// Keeps entries with negative UIDs except -1; entries with UID -1 fall in neither list and
    /// drop out of the display.
    /// </summary>
    List<PVP_LoadingUserInfo> GetCPUPlayerList(List<PVP_LoadingUserInfo> LoadingList)
    {
        List<PVP_LoadingUserInfo> TempUserInfo = new List<PVP_LoadingUserInfo>();

        for (int i = 0; i < LoadingList.Count; ++i)
        {
            if (LoadingList[i].userinfo.UID != -1
                && LoadingList[i].userinfo.UID < 0)
            {
                TempUserInfo.Add(LoadingList[i]);
            }
        }

        return TempUserInfo;
    }

    /// <summary>
    /// In observe mode with a multi-team match, the color comes from team index and position within
    /// the team; otherwise it comes from the player's one-based original position.
    /// </summary>
    Color TeamColorSetting(bool bMultiTeam, tTeamInfo TeamInfo, PVP_LoadingUserInfo userinfo)
    {
        Color TeamColor = new Color();

        if (bMultiTeam && NrTSingleton<CUser>.Instance.IsObserveMode)
        {
            TeamColor = TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.TEAM, TeamInfo.iTeamIdx, TeamInfo.iPlayerIdx);
        }
        else
        {
            TeamColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.TEAM, userinfo.m_nOriginalIndex);
        }

        return TeamColor;
    }

    /// <summary>
    /// Drops entries with UID 0 or user type 2 and sorts by team. Positive-UID players then go
    /// before CPU entries, and the list is regrouped by team so teammates sit together. Example:
    /// inputs with teams 2 player, 1 CPU, 1 player, 2 CPU become team 1 player, team 1 CPU, then
    /// team 2 player, team 2 CPU, with teams in the dictionary's enumeration order.
    /// </summary>
    List<PVP_LoadingUserInfo> Get_Sort_UserInfo(PROTOCOL.COMMON.PVP_USER_INFO[] userinfos)
    {
        List<PVP_LoadingUserInfo> List_UserInfo_order = new List<PVP_LoadingUserInfo>();
        for (int i = 0; i < userinfos.Length; i++)
        {
            if (userinfos[i].UID == 0 || userinfos[i].byUserType == 2)
                continue;

            PVP_LoadingUserInfo temp_user_info = new PVP_LoadingUserInfo();
            temp_user_info.m_nOriginalIndex = i+1;
            temp_user_info.userinfo = userinfos[i];

            List_UserInfo_order.Add(temp_user_info);
        }

        // List.Sort is not stable, so entries of one team may change their relative order here;
        // only the team order is fixed by this step.
        List_UserInfo_order.Sort(SortTeam);

        List<PVP_LoadingUserInfo> userslist = GetUserPlayerList(List_UserInfo_order);

        List<PVP_LoadingUserInfo> cpulist = GetCPUPlayerList(List_UserInfo_order);

        for (int i = 0; i < cpulist.Count; ++i)
        {
            userslist.Add(cpulist[i]);
        }

        Dictionary<long, List<PVP_LoadingUserInfo>> unit_list_by_team = new Dictionary<long, List<PVP_LoadingUserInfo>>();

        for (int i = 0; i < userslist.Count; ++i)
        {
            if (unit_list_by_team.ContainsKey(userslist[i].userinfo.Team))
                unit_list_by_team[userslist[i].userinfo.Team].Add(userslist[i]);
            else
            {
                List<PVP_LoadingUserInfo> listTemp = new List<PVP_LoadingUserInfo>();
                listTemp.Add(userslist[i]);
                unit_list_by_team.Add(userslist[i].userinfo.Team, listTemp);
            }
        }

        userslist.Clear();

        foreach ( List<PVP_LoadingUserInfo> listuserinfo in unit_list_by_team.Values)
        {
            for (int i = 0; i < listuserinfo.Count; i++)
            {
                userslist.Add(listuserinfo[i]);
            }
        }
        return userslist;
    }

    /// <summary>
    /// Orders by ascending team number, and equal teams compare as equal.
    /// </summary>
    int SortTeam(PVP_LoadingUserInfo info1, PVP_LoadingUserInfo info2)
    {
        int iTeam1 = info1.userinfo.Team;
        int iTeam2 = info2.userinfo.Team;

        if (iTeam1 < iTeam2)
            return -1;
        else if (iTeam1 == iTeam2)
            return 0;
        else
            return 1;
    }

    /// <summary>
    /// Each player after the first sets the separator just before its slot: VS when its team
    /// differs from the previous player's, AL when it matches. With offset 0 and teams 1, 1, 2, 2,
    /// separators 0, 1 and 2 become AL, VS, AL.
    /// </summary>
    public void Set_VS_Active(int a_nUserIndex, int a_nSlotIndex, int a_nTeamNum)
    {
        if (a_nSlotIndex == 0)
        {
            m_nBeforeTeam = a_nTeamNum;
        }
        else
        {
            if (m_nBeforeTeam != a_nTeamNum)
            {
                m_nBeforeTeam = a_nTeamNum;
                Set_VS_Active(a_nUserIndex - 1, true);
            }
            else
            {
                Set_VS_Active(a_nUserIndex - 1, false);
            }
        }
    }

    /// <summary>
    /// Shows either VS or AL on one separator, never both.
    /// </summary>
    public void Set_VS_Active(int index, bool a_IsActive)
    {
        if (m_listStatus.Count < index)
            return;
        m_listStatus[index].Trans_VS.gameObject.SetActive(a_IsActive);
        m_listStatus[index].Trans_AL.gameObject.SetActive(!a_IsActive);
    }

    /// <summary>
    /// The map row supplies the text category and index for the title, while the state message is a
    /// fixed text entry.
    /// </summary>
    public void SetTitle(int a_nMapkind)
    { 
        BaseTable.NrPvpMapInfo kInfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(a_nMapkind);

        string strTemp = NTextManager.Instance.GetText(kInfo.title_type, kInfo.title_idx);
        Label_MapName.text = strTemp;

        string strText2 = NTextManager.Instance.GetText("PvP", 333);       //3vs3 PVP 입니다 - > 333
        Label_StateMessage.text = strText2;
    }
}
