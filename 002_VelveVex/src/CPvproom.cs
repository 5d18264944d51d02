/*
 * Holds the client-side state of one PvP room as a singleton: room settings, five user slots, and
 * per-slot reward, ping and invite arrays that share the slot index. CreatePvpRoom stores the
 * settings and builds the slots, from the usemap player-setting table for the PC-room battle type
 * and from a fixed layout otherwise. Other calls look slots up by UID or index, clear them, or
 * move a new chief into slot 0 when the chief leaves. GetTeamWinScore turns the difference between
 * summed team scores into a bounded win score.
 */
using System;

internal class CPvproom : NrTSingleton<CPvproom>
{
    private int roomid;
    private long chiefuid;
    private byte battletype;
    private byte playercounttype;
    private byte roomtype;
    private byte teamtype;
    private int pvpmapkind;
    private int groundkind;

    private int get_rice;
    /// <summary>
    /// The constructor fills all five slots with objects, and UID 0 marks a slot with no user, so
    /// lookups compare UIDs rather than test for null.
    /// </summary>
    private PROTOCOL.COMMON.PVP_USER_INFO[] roomusers = new PROTOCOL.COMMON.PVP_USER_INFO[5];
    private PROTOCOL.COMMON.PVP_TEAM_INFO[] teaminfo = new PROTOCOL.COMMON.PVP_TEAM_INFO[5];
    private int[] rewardrice = new int[5];
    private int[] rewardexploit = new int[5];
	private int[] rewardguildLP = new int[5];
	private bool[] CompleteRecommand = new bool[5];

	private int[] lobbyroomPing = new int[5];
	private int[] battleroomPing = new int[5];
	private byte[] byIsInvite = new byte[5];

    private int winnerteamid;
    private int maxroomuser;

    private bool isDelayNetwork = false;

    private bool is_now_movingserver = false;

  
    private PROTOCOL.GAME.GS_PVP_ENTERROOM_NFY _reserve_nfy_info;

    public PROTOCOL.GAME.GS_PVP_ENTERROOM_NFY Reserver_Nfy_Info
    {
        get { return _reserve_nfy_info; }
        set { _reserve_nfy_info = value; }
    }

    private string password = string.Empty;
    public string PassWord
    {
        get { return password; }
        set { password = value; }
    }

    private bool isinvite_reserver = false;
    public bool IsInviteReserve
    {
        get { return isinvite_reserver; }
        set { isinvite_reserver = value; }
    }

    /// <summary>
    /// Reads and writes is_now_movingserver; CreatePvpRoom sets it back to false.
    /// </summary>
    public bool IsNowBattle
    {
        get { return is_now_movingserver; }
        set { is_now_movingserver = value; }
    }
    public bool IsDelayNetwork
    {
        get { return isDelayNetwork; }
        set { isDelayNetwork = value; }
    }

    public int WinnerTeamID
    {
        get { return winnerteamid; }
        set { winnerteamid = value; }
    }

    public byte TeamType
    {
        get { return teamtype; }
        set { teamtype = value; }
    }

    public byte RoomType
    {
        get { return roomtype; }
        set { roomtype = value; }
    }

    public byte PlayerCountType
    {
        get { return playercounttype; }
        set { playercounttype = value; }
    }

    public byte BattleType
    {
        get { return battletype; }
        set { battletype = value; }
    }

    public int RoomID
    {
        get { return roomid; }
        set { roomid = value; }
    }

    public int MaxRoomUser
    {
        get { return maxroomuser; }
        set { maxroomuser = value; }
    }

    public long ChiefUid
    {
        get { return chiefuid; }
        set { chiefuid = value; }
    }
    
    /// <summary>
    /// Every assignment is also written to the warning log.
    /// </summary>
    public int PvpMapKind
    {
        get { return pvpmapkind; }
        set
        {

            NDebug.LogWarning(value);
            pvpmapkind = value;
        }
    }

    public int GroundKind
    {
        get { return groundkind; }
        set { groundkind = value; }
    }

    public int Get_Rice
    {
        get { return get_rice; }
        set { get_rice = value; }
    }

    private CPvproom()
    {
        for (int i = 0; i < 5; ++i)
        {
			teaminfo[i] = new PROTOCOL.COMMON.PVP_TEAM_INFO();
        }

		for (int i = 0; i < 5; ++i)
        {
            roomusers[i] = new PROTOCOL.COMMON.PVP_USER_INFO();
        }

		for (int i = 0; i < 5; ++i)
        {
            rewardrice[i] = 0;
            rewardexploit[i] = 0;
        }
    }
	
	/// <summary>
	/// Does no work and always reports success.
	/// </summary>
	public bool Initialize()		{	return true;				}
	
    /// <summary>
    /// Returns the first slot whose UID matches, or logs and returns null; passing 0 returns the
    /// first slot with no user.
    /// </summary>
    public PROTOCOL.COMMON.PVP_USER_INFO GetUserInfo(long UID)
    {
        for(int i=0;i<5;++i)
        {
            if(roomusers[i].UID == UID)
                return roomusers[i];
        }

		UnityEngine.Debug.Log( " NULL GetUserInfo" );
        return null;
    }

    /// <summary>
    /// slotpos must be 0 to 4, otherwise the array access throws.
    /// </summary>
    public long GetSlotUID(int slotpos)
    {
        return roomusers[slotpos].UID;
    }

    public string GetUserNickNameSlot(int slotpos)
    {
        return TKString.NEWString(roomusers[slotpos].NickName);
    }

    public string GetUserNickName(long UID)
    {
        for (int i = 0; i < 5; ++i)
        {
            if (roomusers[i].UID == UID)
                return TKString.NEWString(roomusers[i].NickName);
        }
        return string.Empty;
    }

    /// <summary>
    /// True when some slot has no user (UID 0) yet is flagged IsSlotInPlayer, meaning it can still
    /// take a player.
    /// </summary>
    public bool GetEmptyUserSlot()
    {
        for (int i = 0; i < 5; ++i)
        {
            if (roomusers[i].UID == 0 && roomusers[i].IsSlotInPlayer)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Unchecked index; a byte argument selects this overload, a long selects the UID search and an
    /// int selects the bounds-checked one below.
    /// </summary>
    public PROTOCOL.COMMON.PVP_USER_INFO GetUserInfo(byte index)
    {
        return roomusers[index];
    }

	public void SetRewardGold(int slotpos, int rewardrice)
	{
		this.rewardrice[ slotpos ] = rewardrice;
	}

	public void SetRewardExploit(int slotpos, int exploit)
	{
		rewardexploit[ slotpos ] = exploit;
	}

	public void SetRewardGuildLP(int slotpos, int GuildLP)
	{
		rewardguildLP[ slotpos ] = GuildLP;
	}

	public void SetCompleteRecommand(int slotpos, bool IsComplete)
	{
		CompleteRecommand[ slotpos ] = IsComplete;
	}
	
	public void SetLobbyRoomPing(int slotpos, int ping)
	{
		lobbyroomPing[slotpos] = ping;
	}

	public void SetBattleRoomPing(int slotpos, int ping)
	{
		battleroomPing[slotpos] = ping;
	}

	public void SetIsInvite(int slotpos, byte IsInvite)
	{
		byIsInvite[slotpos] = IsInvite;
	}

	public bool GetCompleteRecommand(int slotpos)
	{
		return CompleteRecommand[ slotpos ];
	}
	public int GetRewardGuildLP(int slotpos)
	{
		return rewardguildLP[ slotpos ];
	}

	public int GetRewardGold(int slotpos)
	{
		return rewardrice[ slotpos ];
	}

	public int GetRewardExploit(int slotpos)
	{
		return rewardexploit[ slotpos ];
	}

	public int GetLobbyRoomPing(int slotpos)
	{
		return lobbyroomPing[slotpos];
	}

	public int GetBattleRoomPing(int slotpos)
	{
		return battleroomPing[slotpos];
	}

	/// <summary>
	/// Only a stored value of exactly 1 counts as invited.
	/// </summary>
	public bool GetIsInvite(int slotpos)
	{
		return ( byIsInvite[ slotpos ] == (byte)1 ) ? true : false;
	}

    /// <summary>
    /// Returns -1 when no slot holds the UID.
    /// </summary>
    public int GetUserSlotIndex(long UID)
    {
        for (int i = 0; i < 5; ++i)
        {
            if (roomusers[i].UID == UID)
                return i;
        }

        return -1;
    }
    /// <summary>
    /// An Index of 5 or more returns null instead of throwing.
    /// </summary>
    public PROTOCOL.COMMON.PVP_USER_INFO GetUserInfo(int Index)
    {
		if( Index >= 5 )
            return null;

        return roomusers[Index];
    }

    /// <summary>
    /// Replaces the slot object itself; positions of 5 and above are ignored.
    /// </summary>
    public void SetUserInfo(PROTOCOL.COMMON.PVP_USER_INFO info, int slotpos)
    {
		if( slotpos >= 5 )
            return;

        roomusers[slotpos] = info;
    }

    /// <summary>
    /// order counts from 1 over the slots whose UID differs from chiefuid, empty slots included.
    /// With the chief in slot 0, order 2 returns slot 2, and order 0 never matches and returns
    /// null.
    /// </summary>
    public PROTOCOL.COMMON.PVP_USER_INFO GetOtherUserInfo(byte order)
    {
        int cnt = 1;
        for (int i = 0; i < 5; i++)
        {
            if (roomusers[i].UID != chiefuid)
            {
                if (cnt == order)
                {
                    return roomusers[i];
                }
                cnt++;
            }
        }

        return null;
    }

    public int GetUserCnt()
    {
        int cnt = 0;
        for (int i = 0; i < 5; ++i)
        {
            if (roomusers[i].UID != 0)
                cnt++;
        }
        return cnt;
    }
    /// <summary>
    /// Returns team 0 when the UID is in no slot.
    /// </summary>
    public byte GetTeamID(long UID)
    {
        foreach (PROTOCOL.COMMON.PVP_USER_INFO user in roomusers)
        {
            if (user.UID == UID)
                return user.Team;
        }

        return 0;
    }

    public int GetTeamWinScore(byte TeamID)
    {
        // A room with a single user always scores 0.
        if (1 == GetUserCnt())
            return 0;

        int one_win_score  = 0;
        int zero_win_score = 0;

        // Each team total is the sum over all slots of that team.
        foreach (PROTOCOL.COMMON.PVP_USER_INFO user in roomusers)
        {
            // Any team value other than 1, including that of empty slots, adds to team 0's total.
            if (1 == user.Team)
                one_win_score += user.Score + user.BalanceScore;
            else
                zero_win_score += user.Score + user.BalanceScore;
        }

        // The second line negates the first value. For example, team 1 at 100 and
        // team 0 at 150 give 50 and then -50.
        one_win_score = zero_win_score - one_win_score;
        zero_win_score = -one_win_score;

        // Both differences are limited to ±300, so after dividing by 10 the result stays between 1
        // and 61.
        if (one_win_score < -300)
            one_win_score = -300;
        else if (one_win_score > 300)
            one_win_score = 300;

        if (zero_win_score < -300)
            zero_win_score = -300;
        else if (zero_win_score > 300)
            zero_win_score = 300;

        // Integer division truncates toward zero. With team 1 at 100 and team 0 at 150, team 1
        // gets 31 + 50 / 10 = 36 and any other TeamID gets 26.
        if (1 == TeamID)
            return 31 + ((one_win_score) / 10);
        else
            return 31 + ((zero_win_score) / 10);
    }

    /// <summary>
    /// Always returns 0.
    /// </summary>
    public int GetTeamLoseScore(byte TeamID)
    {
        return 0;
    }

    public void ExitUser(long uid)
    {
        NDebug.LogError("ExitUser : {0}", uid);
        bool ischief = false;
        if (uid == chiefuid)
        {
            ischief = true;
        }

        // The leaving user's slot is cleared first, so the search below never picks the old chief
        // again.
        ClearUserSlot(uid);

        if (ischief)
        {
            // The first slot with a positive UID becomes chief. If it is slot 0, it is only marked
            // ready. Otherwise its data is copied into slot 0 as ready, the two slots swap
            // bySlotIndex, and the old slot is reset to an open empty slot on team i + 1. If no
            // user is left, chiefuid keeps its old value.
            for (int i = 0; i < 5; ++i)
            {
                if (roomusers[i].UID > 0)
                {
                    chiefuid = roomusers[i].UID;
                    if (i == 0)
                    {
                        roomusers[0].IsReady = 1;
                        return;
                    }
                    byte tempbyte = roomusers[0].bySlotIndex;
                    roomusers[0].bySlotIndex = roomusers[i].bySlotIndex;
                    roomusers[0].UID = roomusers[i].UID;
                    roomusers[0].NickName = roomusers[i].NickName;
                    roomusers[0].Level = roomusers[i].Level;
                    roomusers[0].Score = roomusers[i].Score;
                    roomusers[0].BalanceScore = roomusers[i].BalanceScore;
                    roomusers[0].Team = roomusers[i].Team;
                    roomusers[0].Nation = roomusers[i].Nation;
                    roomusers[0].IsReady = 1;
                    roomusers[0].Gold = roomusers[i].Gold;
                    roomusers[0].IsSlotInPlayer = roomusers[i].IsSlotInPlayer;

                    roomusers[i].bySlotIndex = tempbyte;
                    roomusers[i].UID = 0;
                    roomusers[i].NickName = TKString.StringChar("...");
                    roomusers[i].Level = 0;
                    roomusers[i].Score = 0;
                    roomusers[i].BalanceScore = 0;
                    roomusers[i].Team = (byte)(i + 1);
                    roomusers[i].Nation = (byte)1;
                    roomusers[i].IsReady = 0;
                    roomusers[i].Gold = 0;
                    roomusers[i].IsSlotInPlayer = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Clears every slot holding the UID, resetting UID, ready flag, nickname and Kind while
    /// keeping team, score and slot flags; passing 0 rewrites all slots that have no user.
    /// </summary>
    public void ClearUserSlot(long UID)
    {
        for (int i = 0; i < 5; ++i)
        {
            if (roomusers[i].UID == UID)
            {
                roomusers[i].UID = 0;
                roomusers[i].IsReady = 0;
                roomusers[i].NickName = TKString.StringChar("...");
                roomusers[i].Kind = 0;
            }
        }
    }

    /// <summary>
    /// Same reset for one slot by index, without a bounds check.
    /// </summary>
    public void ClearUserSlot(byte index)
    {
        roomusers[index].UID = 0;
        roomusers[index].IsReady = 0;
        roomusers[index].NickName = TKString.StringChar("...");
        roomusers[index].Kind = 0;
    }

    public void AddUser(PROTOCOL.COMMON.PVP_USER_INFO info)
    {
    }

	/// <summary>
	/// Resets only UIDs and the rice and exploit rewards; nicknames, ready flags and the other
	/// per-slot arrays keep their values.
	/// </summary>
	public void AllClearUserSlot()
	{
		for( int i = 0; i < 5; ++i )
		{
			roomusers[i].UID = 0;
			rewardrice[i] = 0;
            rewardexploit[i] = 0;
		}
	}

    /// <summary>
    /// Delegates with user type 0, five max users, general 0 and nation 1.
    /// </summary>
    public void CreatePvpRoom(int roomid, long chiefuid, string chiefname, byte battletype, byte playercounttype, byte roomtype, byte teamtype, int pvpmapkind, int groundkind)
    {
        CreatePvpRoom(roomid, chiefuid, chiefname, 0, battletype, playercounttype, roomtype, teamtype, pvpmapkind, groundkind, 5, 0, 1);
    }

    /// <summary>
    /// Same defaults as above, but with the given max user count.
    /// </summary>
    public void CreatePvpRoom(int roomid, long chiefuid, string chiefname, byte battletype, byte playercounttype, byte roomtype, byte teamtype, int pvpmapkind, int groundkind, int maxroomuser)
    {
        CreatePvpRoom(roomid, chiefuid, chiefname, 0, battletype, playercounttype, roomtype, teamtype, pvpmapkind, groundkind, maxroomuser, 0, 1);
    }

    /// <summary>
    /// All room settings are stored before the slot layout is built.
    /// </summary>
    public void CreatePvpRoom(int roomid, long chiefuid, string chiefname, byte usertype, byte battletype, byte playercounttype, byte roomtype, byte teamtype, int pvpmapkind, int groundkind, int maxroomuser, int selectgeneral, byte selectgeneral_nation)
    {
        this.ChiefUid = chiefuid;

        this.BattleType = battletype;
        this.PlayerCountType = playercounttype;
        this.RoomType = roomtype;
        this.TeamType = teamtype;
        this.PvpMapKind = pvpmapkind;
        this.GroundKind = groundkind;
        this.RoomID = roomid;

        this.MaxRoomUser = maxroomuser;

        this.IsNowBattle = false;

        // The PC-room battle type takes its slot layout from the usemap tables; every other type
        // uses the fixed layout.
        if (battletype == (byte)SBGEnum.BATTLE_TYPE.BT_PCROOM)
        {
            _CreateRoom_UserSetting_Usemap(chiefuid, groundkind, chiefname,
                                    usertype, maxroomuser, selectgeneral, selectgeneral_nation);
        }
        else
        {
            _CreateRoom_UserSetting_Normal(chiefuid, chiefname,
                                usertype, maxroomuser, selectgeneral, selectgeneral_nation);
        }

        // Only indexes 0 to 3 of these arrays are reset here; index 4, rewardguildLP and
        // battleroomPing keep earlier values.
        for (int i = 0; i < 4; ++i)
        {
            rewardrice[i] = 0;
            rewardexploit[i] = 0;

			CompleteRecommand[i] = false;
			lobbyroomPing[i] = 0;
			byIsInvite[i] = 0;
        }
    }

    private void _CreateRoom_UserSetting_Usemap(long chiefuid, int groundkind, string chiefname,
                                                    byte usertype, int maxroomuser,
                                                    int selectgeneral, byte selectgeneral_nation)
    {
        // The usemap table id is the ground kind modulo 1,000,000; for example, groundkind 2000015
        // looks up map 15.
        int mapId = groundkind % 1000000;
        BaseTable.NrTableUsemapControl ndt = NrTSingleton<BaseTable.TableUsemapControl>.Instance.Get(mapId);
        // When the map is not found, the slots keep their previous contents.
        if (ndt == null)
        {
            NDebug.LogError("ndt is null");
            return;
        }

        // The player-setting table for this map must be loaded before the loop reads it per slot.
        Load_Usemap_playerSetting(ndt.fileName);

        // Only slots 0 to 3 are rebuilt. Slot 0 holds the chief, whose Kind is 1021 when
        // selectgeneral is 0.
        for (int i = 0; i < 4; ++i)
        {
            PROTOCOL.COMMON.PVP_USER_INFO data = new PROTOCOL.COMMON.PVP_USER_INFO();
            if (i == 0)
            {
                data.UID = chiefuid;
                data.IsReady = 1;
                data.Score = 0;
                data.BalanceScore = 0;

                data.byIsChief = 1;
                data.Kind = selectgeneral == 0 ? 1021 : selectgeneral;
                data.Nation = selectgeneral_nation;

                TKString.StringChar(chiefname, ref data.NickName);
            }
            else
            {
                data.UID = 0;
                data.IsReady = 0;
                data.Score = 0;
                data.BalanceScore = 0;

                data.byIsChief = 0;
                data.Kind = 0;
                data.Nation = 1/*BasePacket.NATION_TYPE.NATION_KOR*/;

                TKString.StringChar("...", ref data.NickName);
            }

            // Slots below the map's player count accept players; playerNum 2 opens slots 0 and 1.
            data.IsSlotInPlayer = i < ndt.playerNum ? true : false;
            data.bySlotIndex = (byte)i;

            BaseTable.NrTableUsemapPlayerSetting playerSettingNdt = NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.Get(i);

            // Team comes from the map's per-slot setting, or falls back to team 1 for slots 0 and
            // 1 and team 2 for slots 2 and 3.
            if (playerSettingNdt != null)
                data.Team = (byte)playerSettingNdt.teamID;
            else
                data.Team = i < 2 ? (byte)1 : (byte)2;

            roomusers[i] = data;

        }
    }

    /// <summary>
    /// Builds four empty slots, then places the chief in slot 0 for a normal user or slot 4 for an
    /// observer; any other user type leaves the chief unplaced.
    /// </summary>
    private void _CreateRoom_UserSetting_Normal(long chiefuid, string chiefname,
                                                    byte usertype, int maxroomuser,
                                                    int selectgeneral, byte selectgeneral_nation)
    {
        byte slotindex = 0;
        PROTOCOL.COMMON.PVP_USER_INFO chief = new PROTOCOL.COMMON.PVP_USER_INFO();
        TKString.StringChar(chiefname, ref chief.NickName);
        chief.bySlotIndex = slotindex;

        chief.UID = chiefuid;
        chief.IsReady = 1;
        chief.Score = 0;
        chief.BalanceScore = 0;
        chief.Team = 1;
        // Only a normal user counts as a player in the slot; an observer chief does not.
        chief.IsSlotInPlayer = (usertype == (byte)E_UserType.UT_NORMAL) ? true : false;

        chief.byUserType = usertype;
        chief.byIsChief = 1;
        chief.Kind = selectgeneral == 0 ? 1021 : selectgeneral;
        chief.Nation = selectgeneral_nation;

        for (int i = 0; i < 4; ++i)
        {
            PROTOCOL.COMMON.PVP_USER_INFO data = new PROTOCOL.COMMON.PVP_USER_INFO();
            TKString.StringChar("...", ref data.NickName);

            // bySlotIndex equals the loop index, while the chief keeps bySlotIndex 0 even when
            // placed in slot 4.
            data.bySlotIndex = slotindex++;

            data.UID = 0;
            data.IsReady = 0;
            data.Score = 0;
            data.BalanceScore = 0;

            // With two max users, only slots 0 and 1 are open, on teams 1 and 2; otherwise all
            // four are open, on teams 1, 1, 2, 2.
            if (maxroomuser == 2)
            {
                data.Team = i == 0 ? (byte)1 : (byte)2;
                data.IsSlotInPlayer = i < 2 ? true : false;
            }
            else
            {
                data.Team = i < 2 ? (byte)1 : (byte)2;
                data.IsSlotInPlayer = true;
            }

            data.Nation = 1;    //BasePacket.NATION_TYPE.NATION_KOR;
            roomusers[i] = data;
        }

        switch ((E_UserType)usertype)
        {
            case E_UserType.UT_NORMAL:
                roomusers[0] = chief;
                break;
            case E_UserType.UT_OBSERVE:
                roomusers[4] = chief;
                break;
        }
    }

    public void CloseUserSlot(byte a_bySlotPos)
    {
        PROTOCOL.COMMON.PVP_USER_INFO userInfo = GetUserInfo(a_bySlotPos);

        // Closing the local user's own slot tears down the whole room view and shows a system
        // message; closing any other slot only clears that slot.
        if (userInfo.UID == NrTSingleton<CUser>.Instance.UID)
        {
            //대장이 강퇴를 한 경우..
            // 모든 슬롯을 정리한다.
            AllClearUserSlot();

            PVP_FreeRoomDlg freeroomDlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>(string.Empty);
            if (freeroomDlg != null)
            {
                freeroomDlg.Clear_ChatList();
                freeroomDlg.Close();
            }
            //System message

            string strMsg = ValtaNix.NTextManager.Instance.GetText("System", "313");   // PvP room is ,destories
            GlobalFunc.SetSystemMessage(strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.PERSONAL, 0);

            // A user marked as invited in this slot does not get the room list reopened.
            if (GetIsInvite(a_bySlotPos) == false)
            {
                UIFormManager.Instance.HideUIFormAll();

                PVP_FreeRoomListDlg freeroomList = (PVP_FreeRoomListDlg)UIFormManager.Instance.GetUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2", "UI Root (2D)", TsLoadRequest.LoadType.None);
                if(freeroomList != null)
                {
                    freeroomList.Show();
                    freeroomList.Open();
                }
            }
          
        }
        else
        {
            // 대장을 제외한 슬롯들만...
            ClearUserSlot(a_bySlotPos);
        }
    }

    /// <summary>
    /// Resets the ready flag of every occupied slot except the chief's. Writing through the foreach
    /// variable works because PVP_USER_INFO is a reference type.
    /// </summary>
    public void Init_Ready()
    {
        foreach (PROTOCOL.COMMON.PVP_USER_INFO item in roomusers)
        {
            if (item.UID == ChiefUid)
				continue;

            if (item.UID > 0)
                item.IsReady = 0;
        }
    }

    /// <summary>
    /// Releases the current player-setting table and reloads it from a per-map folder; name m1
    /// reads ndt/usemap/m1/m1_playersetting.txt.
    /// </summary>
    private void Load_Usemap_playerSetting(string usemapName)
    {
        NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.Release();

        bool isNDTData = true;
        string filePath = "ndt/usemap/{0}/{0}_";
        string folderName = string.Format(filePath, usemapName);

        string file_path = string.Empty;
        file_path = TsLoader.GetDataFilePath(folderName + "playersetting.txt", isNDTData, string.Empty);

        ValtaNix.NDataGenericLoader.Load(file_path, NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance,
                                        () => { return new BaseTable.NrTableUsemapPlayerSetting(); }, isNDTData);
    }
}
