/*
 * Keeps a list of up to 30 nicknames to invite to the current PvP room and, on confirm, sends one
 * invite packet per listed name. Four tabs fill the candidate list: recent battle players, friends
 * and recommended users each send a request, and public methods that take the matching replies
 * draw the rows. The guild tab draws its rows straight from the guild manager. Clicking a
 * candidate row or submitting a typed name goes through AddInviteResever, which places the name in
 * the first free slot of the fixed JoinList pool. An empty label marks a free slot. BindUIControls
 * must run before BindUIEvents and Open, because those index all 30 slots it binds.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class PVP_PartyInviteDlg : UIForm
{
    public static string FORM_NAME = "PVP_PartyInvite2";

    /// <summary>
    /// One candidate row built from the prefab; IsOnline equal to 1 means online, and any other
    /// value shows the offline overlay and blocks inviting that name.
    /// </summary>
    public class InvitePartyInfo
    {
        public UIButtonEx Btn_Click;
        public UILabel Label_Name;
        public UISprite Sprite_Face;
        public UIButtonEx Button_Include;

        public UILabel Label_Name_Offline;
        public UISprite Sprite_Face_Offline;

        public UILabel Label_Name_Distance;

        public int IsOnline;
    }

    /// <summary>
    /// One slot of the invite list, bound once from an existing child object and reused; an empty
    /// Label_Name means the slot is free.
    /// </summary>
    public class JoinInfo
    {
        public Transform Trans;
        public UILabel Label_Name;
        public UISprite Sprite_Face;
        public UIButtonEx Btn_Exclude;

        public void Init_JoinList()
        {
            Label_Name.text = string.Empty;
            Trans.gameObject.name = string.Format("InviteMember");
            Trans.gameObject.SetActive(false);
        }

        /// <summary>
        /// A non-empty name shows the slot and renames it with a four-digit prefix, e.g. index 9998
        /// gives "9998_InviteMember"; an empty name resets the slot exactly as Init_JoinList does.
        /// </summary>
        public void Set_JoinList(string a_strName, int index)
        {
            Label_Name.text = a_strName;
            if (!string.IsNullOrEmpty(a_strName))
            {
                Trans.gameObject.name = string.Format("{0:D4}_InviteMember", index);
                Trans.gameObject.SetActive(true);
            }
            else
            {
                Trans.gameObject.name = string.Format("InviteMember");
                Trans.gameObject.SetActive(false);
            }
        }
    }

    const int MAX_GUILDMEMBERLIST = 120;

    /// <summary>
    /// Size of the slot pool; every loop over JoinList assumes this many slots were bound.
    /// </summary>
    const int MAX_JOIN_USERLIST = 30;

    const string UI_PREFAB_NAME = "InvitePartyList";

    UIButtonEx Btn_Invite;
    UIInput Input_Name;

    UIButtonEx Btn_Close;
   
    UIGrid Grid_InvitePartyList;

    UIButtonEx Checkbox_AllUser;
    UIButtonEx Checkbox_Guild;
    UIButtonEx Checkbox_Friend;
    UIButtonEx Checkbox_Recommend;

    UIToggle Toggle_AllUser;
    UIToggle Toggle_Guild;
    UIToggle Toggle_Friend;
    UIToggle Toggle_Recommend;

    UILabel Label_NoFriendGuide;

    UIGrid Grid_InviteMember;

    /// <summary>
    /// Counter used to build slot names; it restarts at 9999 and drops by one for each added name.
    /// </summary>
    int m_nJoinCount;

    JoinInfo[] JoinList = new JoinInfo[MAX_JOIN_USERLIST];

    /// <summary>
    /// Candidate rows keyed by their display index, which callers count from 1.
    /// </summary>
    Dictionary<int, InvitePartyInfo> _invitepartyList = new Dictionary<int, InvitePartyInfo>();    

    public override void BindUIControls()
    {
        BindControl<UIButtonEx>(UIObject.transform, ref Btn_Invite, "Button_Invite");
        BindControl<UIInput>(UIObject.transform, ref Input_Name, "Input_Name");
        // With the return key set to Submit on the next line, pressing Enter in the name field
        // runs OnClickNameInvite.
        EventDelegate.Add(Input_Name.onSubmit, OnClickNameInvite);
        Input_Name.onReturnKey = UIInput.OnReturnKey.Submit;
        BindControl<UIButtonEx>(UIObject.transform, ref Btn_Close, "Button_Close");
        BindControl<UIGrid>(UIObject.transform, ref Grid_InvitePartyList, "Grid_InvitePartyList");
        BindControl<UILabel>(UIObject.transform, ref Label_NoFriendGuide, "Label_NoFriendGuide");
        
        Transform transCheckBox = NkUtil.GetChildNoRecursive(UIObject.transform, "CheckBox");
        // Each tab object is bound twice under the same name, once for its click event and once
        // for its toggle state.
        BindControl<UIButtonEx>(transCheckBox, ref Checkbox_AllUser, "Checkbox_AllUser");
        BindControl<UIButtonEx>(transCheckBox, ref Checkbox_Guild, "Checkbox_Guild");
        BindControl<UIButtonEx>(transCheckBox, ref Checkbox_Friend, "Checkbox_School");
        BindControl<UIButtonEx>(transCheckBox, ref Checkbox_Recommend, "Checkbox_recommend");
        BindControl<UIToggle>(transCheckBox, ref Toggle_AllUser, "Checkbox_AllUser");
        BindControl<UIToggle>(transCheckBox, ref Toggle_Guild, "Checkbox_Guild");
        BindControl<UIToggle>(transCheckBox, ref Toggle_Friend, "Checkbox_School");
        BindControl<UIToggle>(transCheckBox, ref Toggle_Recommend, "Checkbox_recommend");

        // The slot pool is made from the existing children of Grid_NoUse, in child order; child i
        // becomes JoinList[i], and i is stored on its exclude button so OnClickExclude can find
        // the slot again.
        Transform transJoinList = NkUtil.GetChildNoRecursive(UIObject.transform, "JoinList");        
        Transform transGrid_NoUse = NkUtil.GetChildNoRecursive(transJoinList, "Grid_NoUse");
        Grid_InviteMember = transGrid_NoUse.GetComponent<UIGrid>();
        for (int i = 0; i < transGrid_NoUse.childCount; i++)
        {
            Transform trans_joinarray = transGrid_NoUse.GetChild(i);
            if (trans_joinarray == null)
            {
                NDebug.LogWarning("trans_joinarray == null");
            }
            JoinList[i] = new JoinInfo();
            JoinList[i].Trans = trans_joinarray;
            BindControl<UILabel>(trans_joinarray, ref JoinList[i].Label_Name, "Label_Name");
            BindControl<UIButtonEx>(trans_joinarray, ref JoinList[i].Btn_Exclude, "Button_Exclude");
            JoinList[i].Btn_Exclude.data = i;
            BindControl<UISprite>(trans_joinarray, ref JoinList[i].Sprite_Face, "Sprite_Face");
            JoinList[i].Trans.gameObject.SetActive(false);
        }

        // Clears any rows already placed in the candidate grid. Unity destroys objects at the end
        // of the frame, so the child count read before the loop stays valid; deactivating hides
        // each row at once.
        int count = Grid_InvitePartyList.transform.childCount;
        Transform trans_List = Grid_InvitePartyList.transform;
        for (int i = 0; i < count; i++)
        {
            Transform trans = trans_List.GetChild(i);
            if (null == trans)
                continue;

            trans.gameObject.SetActive(false);
            DestroyObject(trans.gameObject);
        }
    }

    public override void BindUIEvents()
    {
        BindEvent(Btn_Invite, OnClickInvite);
        BindEvent(Btn_Close, OnClickClose);

        BindEvent(Checkbox_AllUser, OnClick_AllUserTab);
        BindEvent(Checkbox_Guild, OnClick_GuildTab);
        BindEvent(Checkbox_Friend, OnClick_FriendTab);
        BindEvent(Checkbox_Recommend, OnClick_RecommendTab);

        // Expects all 30 slots to have been bound by BindUIControls, or this indexing fails.
        for (int i = 0; i < MAX_JOIN_USERLIST; i++)
        {
            BindEvent(JoinList[i].Btn_Exclude, OnClickExclude);
            JoinList[i].Btn_Exclude.data = i;
        }
    }

    /// <summary>
    /// Checks the typed name in order: empty, longer than 10 characters, then containing filtered
    /// special characters. Each failure shows its own error and keeps the text for editing. The
    /// field is cleared only after the name is handed to AddInviteResever.
    /// </summary>
    void OnClickNameInvite()
    {        
        NDebug.Log("OnClickNameInvite");
        if (Input_Name.value == string.Empty)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", 426), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0);
            return;
        }
        if (Input_Name.value.Length > 10)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", 415), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0);
            return;
        }
        if (GlobalFunc.IsFilterSpecialCharacters(Input_Name.value.ToString()))
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", 416), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0);
            return;
        }
        AddInviteResever(Input_Name.value);
        Input_Name.value = string.Empty;                
    }

    /// <summary>
    /// Sends one GS_PVP_INVITE_REQ for each occupied slot, carrying the room ID and password, the
    /// sender's UID and nickname, and the slot's name. Each slot is freed right after its packet is
    /// sent.
    /// </summary>
    void OnClickInvite()
    {
        NDebug.Log("OnClickInvite");
        bool bInvite = false;
        for (int i = 0; i < MAX_JOIN_USERLIST; i++)
        {
            if (JoinList[i].Label_Name.text == string.Empty)
                continue;

            // 초대메시지
            GS_PVP_INVITE_REQ ReqInfo = new GS_PVP_INVITE_REQ();
            ReqInfo.i32RoomID = NrTSingleton<CPvproom>.Instance.RoomID;
            ReqInfo.i64SendUID = NrTSingleton<CUser>.Instance.UID;            
            TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref ReqInfo.SendNick);

            // Only the text before the first space is used as the receiver, so a label "Name
            // extra" sends "Name".
            string[] strInviteNickName = JoinList[i].Label_Name.text.Split(' ');
            TKString.StringChar(strInviteNickName[0].ToString(), ref ReqInfo.RecvNick);
            
            TKString.StringChar(NrTSingleton<CPvproom>.Instance.PassWord, ref ReqInfo.Password);            
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_INVITE_REQ, ReqInfo);
           
            JoinList[i].Init_JoinList();
            bInvite = true;            
        }
        // Only when at least one invite went out are the counter reset, the grid repositioned and
        // the confirmation message shown.
        if (bInvite)
        {
            Init_InviteCnt();
            GridReposition();

            string Text = ValtaNix.NTextManager.Instance.GetText("Interface", 2708);
            GlobalFunc.SetSystemMessage(Text, GameDef.eSYSTEM_MESSAGE_TYPE.COMMON_MSG, 2000);
        }
    }

    void OnClickClose()
    {        
        Close();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }    

    /// <summary>
    /// Clears old rows and slots before the base open. It then switches the all-user tab on and
    /// calls its handler directly, so a fresh recent-player request is sent on every open.
    /// </summary>
    public override void Open()
    {
        ClearAllInfo();         
        Init_InviteInfo();
        base.Open();

        Toggle_AllUser.value = true;
        OnClick_AllUserTab();
    }

    void Init_InviteInfo()
    {
        Init_InviteCnt();
        for (int i = 0; i < MAX_JOIN_USERLIST; i++)
        {
            JoinList[i].Init_JoinList();
        }
        GridReposition();
    }

    void Init_InviteCnt()
    {
        // 9999 is the largest value that fits the four-digit slot name.
        m_nJoinCount = 9999;
    }

    /// <summary>
    /// Decrements before returning, so after a reset the first add returns 9998 and the next 9997.
    /// Going below 0 wraps back to 9999.
    /// </summary>
    int Add_InviteCnt()
    {        
        m_nJoinCount--;
        if(m_nJoinCount < 0)
        {
            Init_InviteCnt();
        }
        return m_nJoinCount;        
    }

    /// <summary>
    /// Counts occupied slots by their labels rather than by m_nJoinCount, because excluded slots
    /// leave gaps.
    /// </summary>
    int Get_TotalInviteCnt()
    {
        int count = 0;        
        for (int i = 0; i < MAX_JOIN_USERLIST; i++)
        {
            if (string.IsNullOrEmpty(JoinList[i].Label_Name.text) == false)
            {
                count++;
            }
        }
        return count;
    }

    public string GetInputContent()
    {
        if (null == Input_Name)
            return string.Empty;

        return Input_Name.value;
    }

    /// <summary>
    /// Instantiates one candidate row from the "Interface/InvitePartyList" prefab and registers it
    /// under index. It returns silently if the prefab cannot be loaded or instantiated.
    /// </summary>
    public void AddInvitePartyInfo(int index, string name, int IsOnline, int distance)
    {         
        string fullpath = string.Format("Interface/{0}", UI_PREFAB_NAME);

        Object prefab = Load_Non_Instantiate(fullpath);

        if (null == prefab)
        {           
            return;
        }

        GameObject go = Instantiate(prefab) as GameObject;
        if (null == go)
        {            
            return;
        }

        Vector3 position = Vector3.zero;
        // Rows are placed by index, e.g. index 2 with cellHeight 60 gives y = -120; since callers
        // start at 1, the first row sits one cell below the grid origin.
        position.y = -index * Grid_InvitePartyList.cellHeight;

        go.transform.parent = Grid_InvitePartyList.transform;
        go.transform.localScale = Grid_InvitePartyList.transform.localScale;
        go.transform.localPosition = position;

        // Must run before the Btn_Click binding below, which looks the button up under this new
        // name, e.g. "InvitePartyList03".
        go.name = string.Format("{0}{1:D2}", UI_PREFAB_NAME, index);
        go.SetActive(true);
        
        InvitePartyInfo invitepartyInfo = new InvitePartyInfo();
        invitepartyInfo.IsOnline = IsOnline;        
        BindControl<UIButtonEx>(go.transform, ref invitepartyInfo.Btn_Click, go.name);
        BindControl<UILabel>(go.transform, ref invitepartyInfo.Label_Name, "Label_Name");
        BindControl<UISprite>(go.transform, ref invitepartyInfo.Sprite_Face, "Sprite_Face");
        BindControl<UIButtonEx>(go.transform, ref invitepartyInfo.Button_Include, "Button_Include");

        Transform transOffLine = NkUtil.GetChildNoRecursive(go.transform, "OffLine");
        Transform transDistance = NkUtil.GetChildNoRecursive(go.transform, "Distance");
        BindControl<UILabel>(transOffLine, ref invitepartyInfo.Label_Name_Offline, "Label_Name");
        BindControl<UISprite>(transOffLine, ref invitepartyInfo.Sprite_Face_Offline, "Sprite_Face");
        BindControl<UILabel>(transDistance, ref invitepartyInfo.Label_Name_Distance, "Label_Distance");

        BindEvent(invitepartyInfo.Btn_Click, OnClick_InviteResever);
        BindEvent(invitepartyInfo.Button_Include, OnClick_InviteResever);
        // Both buttons carry the nickname in data, which OnClick_InviteResever reads back.
        invitepartyInfo.Btn_Click.data = name;
        invitepartyInfo.Button_Include.data = name;
        invitepartyInfo.Label_Name.text = name;
        invitepartyInfo.Label_Name_Offline.text = name;
        
        // Removing an existing key first lets a repeated index replace the earlier entry instead
        // of making Add throw.
        if(_invitepartyList.ContainsKey(index))
        {
            _invitepartyList.Remove(index);
        }
        if (IsOnline == 1)
        {
            transOffLine.gameObject.SetActive(false);
        }
        else
        {
            transOffLine.gameObject.SetActive(true);
        }

        // -1 means no distance to show; every caller in this class passes -1. Any other value is
        // shown as, e.g., "25 M)".
        if(distance == -1)
        {
            transDistance.gameObject.SetActive(false);
        }
        else
        {
            transDistance.gameObject.SetActive(true);
            invitepartyInfo.Label_Name_Distance.text = string.Format("{0} M)", distance);
        }        
        
        _invitepartyList.Add(index, invitepartyInfo);
        // Any added row hides the "no friend" guide; ClearAllInfo shows it again.
        Label_NoFriendGuide.gameObject.SetActive(false);
    }

    /// <summary>
    /// Empties the candidate dictionary, destroys every row under the grid with the same
    /// end-of-frame destroy as BindUIControls, and shows the guide label.
    /// </summary>
    public void ClearAllInfo()
    {
        _invitepartyList.Clear();
        Transform transList = Grid_InvitePartyList.transform;
        for (int i = 0; i < Grid_InvitePartyList.transform.childCount; i++)
        {
            Transform trans = transList.GetChild(i);
            if (null == trans)
                continue;

            trans.gameObject.SetActive(false);
            DestroyObject(trans.gameObject);
        }
        Label_NoFriendGuide.gameObject.SetActive(true);
    }

    /// <summary>
    /// Rejects a name already in a slot, a name matching an offline candidate row, and any add when
    /// all 30 slots are full. Each rejection shows its own message. A typed name with no matching
    /// row passes the offline check.
    /// </summary>
    void AddInviteResever(string invite_nickname)
    {
        for (int i = 0; i < MAX_JOIN_USERLIST; i++)
        {
            if (JoinList[i].Label_Name.text.Equals(invite_nickname))
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", 2875), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0);
                NDebug.LogWarning("AddInviteResever 이미 추가된 유저 = " + invite_nickname);
                return;
            }
        }

        foreach (InvitePartyInfo partyInfo in _invitepartyList.Values)
        {
            if (partyInfo.IsOnline != 1 &&
                partyInfo.Label_Name.text.Equals(invite_nickname))
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", 2877), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0);
                return;
            }
        }

        if (Get_TotalInviteCnt() >= MAX_JOIN_USERLIST)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", 2876), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0);
            return;
        }
        
        bool bEnd = false;
        // Also refreshes every slot's visibility from its label, and fills only the first free
        // slot; bEnd stops later free slots from taking the same name.
        for (int i = 0; i < MAX_JOIN_USERLIST; i++)
        {
            bool bActive = (JoinList[i].Label_Name.text != string.Empty) ? true : false;
            JoinList[i].Trans.gameObject.SetActive(bActive);
            if (!bActive && !bEnd)
            {
                bEnd = true;
                int index = Add_InviteCnt();
                JoinList[i].Set_JoinList(invite_nickname, index);
            }
        }
        GridReposition();        
    }
    
    /// <summary>
    /// Reads the slot index stored on the pressed button and frees that slot. This leaves a gap in
    /// JoinList, which the next AddInviteResever fills first.
    /// </summary>
    void OnClickExclude()
    {
        GameObject go = UIButton.current.gameObject;
        UIButtonEx button = go.GetComponent<UIButtonEx>();
        int index = (int)button.data;

        JoinList[index].Init_JoinList();
        GridReposition();
        NDebug.LogWarning("OnClickExclude");
    }

    void GridReposition()
    {        
        Grid_InviteMember.sorting = UIGrid.Sorting.Custom;
        Grid_InviteMember.Reposition();
    }

    void OnClick_InviteResever()
    {
        GameObject go = UIButton.current.gameObject;
        UIButtonEx button = go.GetComponent<UIButtonEx>();
        string strNickName = (string)button.data;
        AddInviteResever(strNickName);
        NDebug.LogWarning("OnClick_InviteResever NickName = " + strNickName);
    }


    /// <summary>
    /// Draws the recent-player reply in two passes over its first 10 entries: online players first,
    /// then offline ones, numbered on from 1. E.g. [A offline, B online, C online] gives B=1, C=2,
    /// A=3. Entries with an empty nickname are skipped.
    /// </summary>
    public void UpdateRecentBattlePlayer(GS_RECENT_BATTLE_USERLIST_ONLINE_ACK ack)
    {
        int nIndex = 1;
        ClearAllInfo();                
        for (int i = 0; i < 10; ++i)
        {
            if (string.Empty != TKString.NEWString(ack.NickName[i].NickName) && 
                ack.IsOnline[i] == 1)
            {
                AddInvitePartyInfo(nIndex, TKString.NEWString(ack.NickName[i].NickName), (int)ack.IsOnline[i], -1);
                nIndex++;
            }
        } 
        for (int i = 0; i < 10; ++i)
        {
            if (string.Empty != TKString.NEWString(ack.NickName[i].NickName) && 
                ack.IsOnline[i] == 0)
            {
                AddInvitePartyInfo(nIndex, TKString.NEWString(ack.NickName[i].NickName), (int)ack.IsOnline[i], -1);
                nIndex++;
            }
        }

        Grid_InvitePartyList.Reposition();
    }

    /// <summary>
    /// Builds the recent-player request from the UserManager's stored names, keeping each name at
    /// its own index i. Empty names leave that entry unset. The rows are drawn when the
    /// GS_RECENT_BATTLE_USERLIST_ONLINE_ACK reply is passed to UpdateRecentBattlePlayer.
    /// </summary>
    void OnClick_AllUserTab()
    {
        ClearAllInfo();
        NDebug.LogWarning("OnClick_AllUserTab");
        
        //최근 플레이 했던 유저명 
        bool bIsOnline = true;        
        GS_RECENT_BATTLE_USERLIST_ONLINE_REQ ReqInfo = new GS_RECENT_BATTLE_USERLIST_ONLINE_REQ();        
        for (int i = 0; i < NrTSingleton<UserManager>.Instance.Get_RecentUserInfoMaxCount(); ++i)
        {
            string strNickName = NrTSingleton<UserManager>.Instance.GetRecentUserInfo(i, ref bIsOnline);
            if (!string.IsNullOrEmpty(strNickName))
                TKString.StringChar(strNickName, ref ReqInfo.NickName[i].NickName);
        }
        PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_RECENT_BATTLE_USERLIST_ONLINE_REQ, ReqInfo);
    }

    /// <summary>
    /// Fills rows at once from guild members, skipping the player's own name. Every member is
    /// marked online with 1, so none is blocked by the offline check in AddInviteResever.
    /// </summary>
    void OnClick_GuildTab()
    {
        ClearAllInfo();
        NDebug.LogWarning("OnClick_GuildTab");

        int nIndex = 1;
        for (int i = 0; i < NrTSingleton<NewGuildManager>.Instance.GetMemberCount(); i++)
        {
            NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i);
            if (member.GetCharName() != NrTSingleton<CUser>.Instance.CharName)
            {
                AddInvitePartyInfo(nIndex, member.GetCharName(), 1, -1);
                nIndex++;
                NDebug.LogWarning("member nickname = " + member.GetCharName());
            }
        }

        Grid_InvitePartyList.Reposition();
    }

    /// <summary>
    /// Only clears the rows and sends the friend-list request; Set_FriendList draws the rows.
    /// </summary>
    void OnClick_FriendTab()
    {
        NDebug.LogError("OnClick_Friend");
        ClearAllInfo();
        MonoBehaviourSingleTon<FriendManager>.Instance.Send_GS_FRIEND_LIST_GET_REQ(FriendManager.eListGetType.LGT_FRIEND_INVITE);
    }

    /// <summary>
    /// Does not clear existing rows itself and relies on OnClick_FriendTab having done so. Friends
    /// are numbered i + 1 in list order, and byActive is used as the online flag.
    /// </summary>
    public void Set_FriendList()
    {
        List<FRIEND_INFO> friend = MonoBehaviourSingleTon<FriendManager>.Instance.GetFriendList();
        for (int i = 0; i < friend.Count; ++i)
        {
            int index = i + 1;
            string name = TKString.NEWString(friend[i].szNickName);
            int isOnline = (int)friend[i].byActive;
            AddInvitePartyInfo(index, name, isOnline, -1);
        }
        Grid_InvitePartyList.Reposition();
    }

    void OnClick_RecommendTab()
    {
        NDebug.LogWarning("OnClick_RecommendTab");
        ClearAllInfo();
        Send_Get_RecommandUser();
    }
    
    void Send_Get_RecommandUser()
	{
		GS_INVITE_RECOMMEND_USERLIST_GET_REQ recommandReq = new GS_INVITE_RECOMMEND_USERLIST_GET_REQ();		
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_INVITE_RECOMMEND_USERLIST_GET_REQ, recommandReq );
	}

    /// <summary>
    /// Draws the recommended-user reply like Set_FriendList, numbering entries from 1 and using
    /// i8Active as the online flag.
    /// </summary>
    public void OnComplete_Get_RecommandUser(List<INVITE_RECOMMEND_USER_INFO> a_ListData)
	{
		for( int i=0; i<a_ListData.Count; i++)
		{
            int index = i + 1;
            string strName = TKString.NEWString(a_ListData[i].szNickName);
            int nIsOnline = (int)a_ListData[i].i8Active;
            AddInvitePartyInfo(index, strName, nIsOnline, -1);			
		}
        Grid_InvitePartyList.Reposition();
	}    
}
