/*
 * Builds a server list of 25 cloned slots and fills it from world-list rows, given either as
 * string arrays or as a data section. The two SetServerLists overloads share the same steps. They
 * skip closed servers for low master levels, fill the slots in order, mark recommendation and load
 * state, and hide the unused slots. They also show the recent server in its own panel. Every
 * server button and the recent button call OnClick_ConnectServer, which reads the world ID from
 * the button data. OnClick_ConnectServer stores that ID and reports success to LoginStageWorker
 * under "SelectServer", while closing without a choice reports failure.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using ValtaNix;

using PROTOCOL;

public class SelectServerDlg : UIForm
{
    // 최근 접속 서버
    Transform trans_recentserver;
    UIButtonEx	btn_recentserver;
    UILabel		lb_recentserver_servername;
    UILabel		lb_recentserver_charname;

    // 리스트
    UIScrollView	sv_worldlist;
    UIGrid			grid_worldlist;

    // 서버 리스트
    List<SERVERINFO> severlists = new List<SERVERINFO>();

    // 닫기 버튼
    UIButton btn_close;


    public SelectServerDlg()
    {
    }

    public override void BindUIControls()
    {
        // The recent-server panel's root object carries the button, and its two labels sit under
        // it.
        trans_recentserver = NkUtil.GetChildNoRecursive(UIObject.transform, "01.RecentInfo");
        btn_recentserver = trans_recentserver.GetComponent<UIButtonEx>();

        BindControl(trans_recentserver, ref lb_recentserver_servername, "Label_recentServer");
        BindControl(trans_recentserver, ref lb_recentserver_charname, "Label_CharacName");

        Transform ctrans_dragpanel = NkUtil.GetChildNoRecursive(UIObject.transform, "02.WorldListDragPanel");
        sv_worldlist = ctrans_dragpanel.GetComponent<UIScrollView>();

        BindControl(ctrans_dragpanel, ref grid_worldlist, "WorldListgrid");

        // Each child is detached before it is destroyed, because Unity defers destruction to the
        // end of the frame; without the detach, childCount would never drop and the loop would not
        // end.
        while(grid_worldlist.transform.childCount > 0)
        {
            Transform child = grid_worldlist.transform.GetChild(0);
            child.parent = null;
            UnityEngine.Object.DestroyObject(child.gameObject);
        }

		
		// 25 slots are cloned and named with a two-digit suffix, so i = 0 becomes WorldList_New01,
		// and the lookup loop below finds them by those names.
		for( int i = 0; i < 25; i++)
        {
			GameObject clone_deform = UIFormManager.Instance.InstantiateControl( "SelectServer_New", Load_Non_Instantiate( "Interface/WorldList_New", "UI Root (2D)", TsLoadRequest.LoadType.Resources), TsLoadRequest.LoadType.Resources);
            clone_deform.gameObject.SetActive(true);
            clone_deform.transform.parent = grid_worldlist.transform;
            clone_deform.transform.localScale = Vector3.one;
            clone_deform.transform.localPosition = Vector3.zero;

            clone_deform.name = string.Format("WorldList_New{0:D2}", (i + 1));
        }

        int count = 1;
        // The scan starts at 01 and stops at the first missing name, so severlists holds the slots
        // in name order and its count equals the number of consecutively named clones.
        for (;;count++)
        {
            Transform trans = NkUtil.GetChildNoRecursive(grid_worldlist.transform, string.Format("WorldList_New{0:D2}", count));
            if (null == trans) break;

            SERVERINFO info = new SERVERINFO();
            info.trans = trans;
            info.button = trans.GetComponent<UIButtonEx>();

            BindControl(trans, ref info.lb_servername, "Label_ServerName");
			BindControl(trans, ref info.lb_charname, "Label_CharacName");

            Transform condition_trans = NkUtil.GetChildNoRecursive(trans, "Condition");

            // The arrays are indexed by enum value, so each state and each recommendation kind
            // owns one label and one sprite in every slot.
            BindControl(condition_trans, ref info.lb_state[(int)SERVERINFO.SERVER_STATE.GOOD], "Label_condition_good");
            BindControl(condition_trans, ref info.spr_state[(int)SERVERINFO.SERVER_STATE.GOOD], "Sprite_conditionBg_good");

            BindControl(condition_trans, ref info.lb_state[(int)SERVERINFO.SERVER_STATE.CHEKING], "Label_condition_cheking");
            BindControl(condition_trans, ref info.spr_state[(int)SERVERINFO.SERVER_STATE.CHEKING], "Sprite_conditionBg_cheking");

            BindControl(condition_trans, ref info.lb_state[(int)SERVERINFO.SERVER_STATE.COMFORTABLE], "Label_condition_comfortable");
            BindControl(condition_trans, ref info.spr_state[(int)SERVERINFO.SERVER_STATE.COMFORTABLE], "Sprite_conditionBg_comfortable");

            BindControl(condition_trans, ref info.lb_state[(int)SERVERINFO.SERVER_STATE.FULL], "Label_condition_full");
            BindControl(condition_trans, ref info.spr_state[(int)SERVERINFO.SERVER_STATE.FULL], "Sprite_conditionBg_full");

            Transform balloon_trans = NkUtil.GetChildNoRecursive(trans, "Balloon");

            BindControl(balloon_trans, ref info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW], "Label_message_new");
            BindControl(balloon_trans, ref info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW], "Sprite_Bubble_new");

            BindControl(balloon_trans, ref info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND], "Label_message_recommend");
            BindControl(balloon_trans, ref info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND], "Sprite_Bubble_recommend");


            severlists.Add(info);
        }

        // 닫기
        Transform win_trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl(win_trans, ref btn_close, "CloseButton");
    }

    public override void BindUIEvents()
    {
        // All server buttons share one handler, which reads the world ID stored in the clicked
        // button's data.
        BindEvent(btn_recentserver, OnClick_ConnectServer);

        foreach (SERVERINFO info in severlists)
        {
            BindEvent(info.button, OnClick_ConnectServer);
        }

        BindEvent(btn_close, OnClick_Close);
    }

    /// <summary>
    /// The columns read are 0 ID, 1 name, 2 recommendation, 3 server state, 5 open flag, 8 and 9
    /// current and maximum users, and 12 character name.
    /// </summary>
    public void SetServerLists(int masterlevel, string[][] worldlist, int recentserverid)
    {
        int count = 0;
        bool recent_flag = true;
        for (int i = 0; i < worldlist.Length; i++)
        {
            // The limit is checked against the number of slots filled, not against the index of the
            // server data.
            if (count >= severlists.Count)
                break;

            int id					= Convert.ToInt32(worldlist[i][0]);
            string name			    = worldlist[i][1];
            string recomm_state		= worldlist[i][2];
            string server_state		= worldlist[i][3];
            bool is_open			= (worldlist[i][5] == "Y");
            int cur_user            = Convert.ToInt32(worldlist[i][8]);
            int max_user            = Convert.ToInt32(worldlist[i][9]);
            string charname			= worldlist[i][12];


            // 튜토리얼 중이면 이름을 변경
            charname = isInTutorial(charname) ? GetInTutorialCharName() : charname;

            // A maximum of 0 is replaced by 4000, so the load percentage below never divides by
            // zero.
            if(max_user == 0) max_user = 4000;

			// Closed servers are shown only for a master level of 100 or more, and a skipped row
			// does not use up a slot.
			if (!is_open && masterlevel < 100)
				continue;

            // Slots are consumed in order only by rows that are shown, so visible servers stay
            // contiguous from the first slot.
            SERVERINFO info = severlists[count++];

            // The recent server still fills its own list slot as well; if it is skipped above,
            // recent_flag stays true and the panel is hidden.
            if (id == recentserverid) // 최근
            {
                trans_recentserver.gameObject.SetActive(true);

                lb_recentserver_servername.text = name;
				lb_recentserver_charname.text = charname;
                btn_recentserver.data = id;

                recent_flag = false;
            }

            info.trans.gameObject.SetActive(true);
            info.button.data = id;

            info.lb_servername.text = name;
			info.lb_charname.text = charname;

            // 추천(신규)
            switch (recomm_state)
            {
                // Only the exact strings "New" and "Re" light a bubble; any other value hides
                // both.
                case "New":
                    info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW].gameObject.SetActive(true);
                    info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW].gameObject.SetActive(true);
                    
                    info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND].gameObject.SetActive(false);
                    info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND].gameObject.SetActive(false);
                    break;

                case "Re":
                    info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW].gameObject.SetActive(false);
                    info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW].gameObject.SetActive(false);

                    info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND].gameObject.SetActive(true);
                    info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND].gameObject.SetActive(true);
                    break;

                default:
                    info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW].gameObject.SetActive(false);
                    info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW].gameObject.SetActive(false);

                    info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND].gameObject.SetActive(false);
                    info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND].gameObject.SetActive(false);
                    break;
            }

            // 서버 상태
			SERVERINFO.SERVER_STATE state = SERVERINFO.SERVER_STATE.GOOD;
            // BLOCK or CLOSE means checking, whatever the user counts say.
            if (server_state == "BLOCK" || server_state == "CLOSE")
            {
                state = SERVERINFO.SERVER_STATE.CHEKING;
            }
            else // 열림
            {
				// For example, with a maximum of 4000, 1000 users gives 25 % and comfortable, 3000
				// gives 75 % and good, and 3920 gives 98 % and full.
				float percent = (float)cur_user / (float)max_user * 100.0f;

                if ( percent < 50.0f)
                    state = SERVERINFO.SERVER_STATE.COMFORTABLE;
                else if (percent < 98.0f)
                    state = SERVERINFO.SERVER_STATE.GOOD;
                else state = SERVERINFO.SERVER_STATE.FULL;
            }

            // Only the pair for the chosen state stays active in the slot; all the other label and
            // sprite pairs are switched off.
            for (int j = (int)SERVERINFO.SERVER_STATE.GOOD; j < (int)SERVERINFO.SERVER_STATE.MAX; j++)
            {
                bool flag = ((int)state == j);

                info.lb_state[j].gameObject.SetActive(flag);
                info.spr_state[j].gameObject.SetActive(flag);
            }
        }

        // Slots left from an earlier, longer list are hidden here.
        for(; count < severlists.Count; count++)
        {
            severlists[count].trans.gameObject.SetActive(false);
        }

        if (recent_flag == true)
        {
            trans_recentserver.gameObject.SetActive(false);
        }

        // The scroll position and grid layout are reset after the slots are shown or hidden.
        sv_worldlist.ResetPosition();
        grid_worldlist.Reposition();
    }

	/// <summary>
	/// Same steps as the array overload, but the columns are read through GetColumn from each row
	/// of the data section.
	/// </summary>
	public void SetServerLists(int masterlevel, ValtaNix.NDataSection worldlist, int recentserverid)
	{
		int count = 0;
		bool recent_flag = true;

		// The current time is logged when the list is filled.
		string s = DateTime.Now.ToString();
		NDebug.Log("SetServerLists : ", new object[] { s});
		
		foreach(NDataReader.Row row in worldlist)
		{
			if(count >= severlists.Count)
				break;
			
			int id					= Convert.ToInt32(row.GetColumn(0));
			string name			    = row.GetColumn(1);
			string recomm_state		= row.GetColumn(2);
			string server_state		= row.GetColumn(3);
			bool is_open			= (row.GetColumn(5) == "Y");
			int cur_user            = Convert.ToInt32(row.GetColumn(8));
			int max_user            = Convert.ToInt32(row.GetColumn(9));
			string charname			= row.GetColumn(12);			
						
			// 튜토리얼 중이면 이름을 변경
			charname = isInTutorial(charname) ? GetInTutorialCharName() : charname;
			
			if(max_user == 0) max_user = 4000;
			
			if (!is_open && masterlevel < 100)
				continue;
			
			SERVERINFO info = severlists[count++];
			
			if (id == recentserverid) // 최근
			{
				trans_recentserver.gameObject.SetActive(true);
				
				lb_recentserver_servername.text = name;
				lb_recentserver_charname.text = charname;
				btn_recentserver.data = id;
				
				recent_flag = false;
			}
			
			info.trans.gameObject.SetActive(true);
			info.button.data = id;
			
			info.lb_servername.text = name;
			info.lb_charname.text = charname;
			
			// 추천(신규)
			switch (recomm_state)
			{
			case "New":
				info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW].gameObject.SetActive(true);
				info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW].gameObject.SetActive(true);
				
				info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND].gameObject.SetActive(false);
				info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND].gameObject.SetActive(false);
				break;
				
			case "Re":
				info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW].gameObject.SetActive(false);
				info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW].gameObject.SetActive(false);
				
				info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND].gameObject.SetActive(true);
				info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND].gameObject.SetActive(true);
				break;
				
			default:
				info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW].gameObject.SetActive(false);
				info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.NEW].gameObject.SetActive(false);
				
				info.spr_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND].gameObject.SetActive(false);
				info.lb_recommend[(int)SERVERINFO.SERVER_RECOMMEND.RECOMMEND].gameObject.SetActive(false);
				break;
			}
			
			// 서버 상태
			SERVERINFO.SERVER_STATE state = SERVERINFO.SERVER_STATE.GOOD;
			if (server_state == "BLOCK" || server_state == "CLOSE")
			{
				state = SERVERINFO.SERVER_STATE.CHEKING;
			}
			else // 열림
			{
				float percent = (float)cur_user / (float)max_user * 100.0f;
				
				if ( percent < 50.0f)
					state = SERVERINFO.SERVER_STATE.COMFORTABLE;
				else if (percent < 98.0f)
					state = SERVERINFO.SERVER_STATE.GOOD;
				else state = SERVERINFO.SERVER_STATE.FULL;
			}
			
			for (int j = (int)SERVERINFO.SERVER_STATE.GOOD; j < (int)SERVERINFO.SERVER_STATE.MAX; j++)
			{
				bool flag = ((int)state == j);
				
				info.lb_state[j].gameObject.SetActive(flag);
				info.spr_state[j].gameObject.SetActive(flag);
			}
		}
		
		for(; count < severlists.Count; count++)
		{
			severlists[count].trans.gameObject.SetActive(false);
		}
		
		if (recent_flag == true)
		{
			trans_recentserver.gameObject.SetActive(false);
		}
		
		sv_worldlist.ResetPosition();
		grid_worldlist.Reposition();

		// FirstLine(0) is called on the section after the rows have been read.
		worldlist.FirstLine(0);
	}

    /// <summary>
    /// Controls of one list slot, filled once in BindUIControls and reused on every SetServerLists
    /// call.
    /// </summary>
    public class SERVERINFO
    {
        public Transform		trans;
        public UIButtonEx		button;

        public UILabel			lb_servername;
		public UILabel			lb_charname;

        public UILabel[]		lb_state = new UILabel[(int)SERVER_STATE.MAX];
        public UISprite[]		spr_state = new UISprite[(int)SERVER_STATE.MAX];

        public UILabel[]		lb_recommend = new UILabel[(int)SERVER_RECOMMEND.MAX];
        public UISprite[]		spr_recommend = new UISprite[(int)SERVER_RECOMMEND.MAX];

        public enum SERVER_RECOMMEND
        {
            NEW = 0,
            RECOMMEND,

            MAX
        }

        /// <summary>
        /// The values double as array indexes, so the order here fixes which label and sprite each
        /// state uses, not any ranking of load.
        /// </summary>
        public enum SERVER_STATE
        {
            GOOD = 0,
            CHEKING,
            COMFORTABLE,
            FULL,

            MAX
        }
    };

    /// <summary>
    /// OnClick_ConnectServer stores the chosen ID before calling Close, so this check only reports
    /// failure when no world has been chosen.
    /// </summary>
    public override void Close()
    {
        base.Close();

        // 닫았을 경우 결정적으로 없으면 실패
        if( NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID() == 0 )
        {
            NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("SelectServer", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
        }
    }

    public void OnClick_ConnectServer()
    {
        // UIButton.current is the button being clicked, and its data holds the boxed world ID set
        // in SetServerLists.
        int id = (int)((UIButtonEx)UIButton.current).data;

        NrTSingleton<LoginStageWorker>.Instance.SetRecentConnectWorldID(id);

	    NDebug.Log("world ID = {0}", new object[] { id });
		
        string s = DateTime.Now.ToString();
        NDebug.Log("Instance.WorldServerList : ", new object[] { s});

        // 다음 단계로 진행, 이곳에 접속한다.
        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("SelectServer", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
        Close();
    }

    public void OnClick_Close()
    {
        Close();

        // Failure is reported even when a recent world ID is already set, overriding the check in
        // Close.
        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("SelectServer", LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
    }

    public bool isInTutorial(string charname)
    {
		// Names starting with "Nick_" count as characters still in the tutorial and are shown with
		// a substitute name.
		return charname.StartsWith("Nick_");
    }

    public string GetInTutorialCharName()
    {
        return NTextManager.Instance.GetText("Systemlogin", "12", string.Empty);
    }
};
