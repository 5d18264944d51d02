/*
 * Runs a two-tab friend window on UIForm: one tab lists the player's friends, and the other shows
 * pending requests in a waiting list beside recommended and searched users. BindUIControls finds
 * every widget by hierarchy path and hides the three row templates. BindUIEvents then wires
 * buttons and tabs to those widgets, so it must run after them. Rows are cloned from the templates
 * by the Create...ContentsPrefab methods, which the Reset... methods call once per entry of the
 * matching FriendManager list, and each clone is kept in a dictionary keyed by user UID so it can
 * later be removed, cleared or given a downloaded portrait. Button handlers read the UID stored in
 * the clicked button's data and send requests through FriendManager or the packet sender.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;

public class FriendDlg : UIForm
{
	public static string			FORM_NAME = "Friend_New";

	// btn, etc
	UIButton						m_BtnClose;

	/// <summary>
	/// Roots of the two tab pages; BindUIControls and the tab handlers keep exactly one of them
	/// active.
	/// </summary>
	Transform						m_TransFriendListContent;
	Transform						m_TransRecommendFriendContent;

	UIToggle						m_FriendListToggle;
	UIToggle						m_RecommendFirendToggle;

	/// <summary>
	/// Badge objects under each tab, hidden with empty text in BindUIControls; no other code in
	/// this class shows them again.
	/// </summary>
	Transform						m_FriendListAbailable;
	Transform						m_RecommendFirendAbailable;

	UILabel						m_FriendListAbailableNum;
	UILabel						m_RecommendFirendAbailableNum;

	// Friends
	UILabel						m_Label_WaitingNum;
	UILabel						m_Label_RequestNum;
	UILabel						m_LabelFriendNum;

	UIScrollView				m_FriendScrollView;
	UIGrid						m_FriendGrid;
	/// <summary>
	/// Row template for the friend grid; it is cloned once per friend and kept inactive itself, so
	/// only the clones that AddFriendGameObjectList activates are visible.
	/// </summary>
	Transform					m_Trans_FriendContents;
	/// <summary>
	/// Message for an empty friend list; its visibility is recomputed from FriendManager's list in
	/// BindUIControls, the friend tab handler and row deletion.
	/// </summary>
	UILabel						m_Label_NoFriend;

	// WaitingList Contents
	UIScrollView				m_WaitingFriendScrollView;
	UIGrid						m_WaitingFriendGrid;
	/// <summary>
	/// Row template for the waiting list, cloned per pending request and kept inactive.
	/// </summary>
	Transform					m_WaitingFriendContents;

	// RecommendFriendList
	CustomUIInput				m_UIInputFriendSearch;

	// recommand friend list
	UIScrollView				m_RecommendFriendScrollView;
	UIGrid						m_RecommendFriendGrid;
	/// <summary>
	/// Row template for the recommend list, cloned per recommended user and kept inactive.
	/// </summary>
	Transform					m_RecommendFriendContents;
	UIButton					m_RecommandFriendRefresh;

	// Friend MoreInfo
	Transform					m_TransFriendMoreInfo;
	UIButtonEx					m_BtnFriendChat;
	UIButtonEx					m_BtnVisit;
	UIButtonEx					m_BtnMoreInfoClose;
	UIButtonEx					m_BtnFriendDelete;

	/// <summary>
	/// Set when the friend tab is selected; Close calls NewFriendChangeGrade only while it is set
	/// and then clears it, and AcceptFriend also clears it.
	/// </summary>
	bool						m_bFirendListCheck;

	/// <summary>
	/// Row clones keyed by user UID, one dictionary per list; each UID is stored at most once,
	/// because the Add... methods skip keys already present.
	/// </summary>
	Dictionary<long, GameObject> m_FriendGameObjectList             = new Dictionary<long, GameObject>();			
	Dictionary<long, GameObject> m_WaitingFriendGameObjectList      = new Dictionary<long, GameObject>();			
	Dictionary<long, GameObject> m_RecommendFriendGameObjectList    = new Dictionary<long, GameObject>();

	/// <summary>
	/// Looks up widgets by path under UIObject after the base binding; if a path is missing, Find
	/// returns null and the following GetComponent or SetActive call throws, so the prefab
	/// hierarchy must match these strings.
	/// </summary>
	public override void BindUIControls ()
	{
		base.BindUIControls ();

		m_TransFriendListContent = UIObject.transform.Find ("FriendListContent");
		m_TransRecommendFriendContent = UIObject.transform.Find ("RecommendFriendContent");

		// The friend page starts visible and the recommend page hidden, matching the friend toggle
		// that is set to start active below.
		m_TransFriendListContent.gameObject.SetActive (true);
		m_TransRecommendFriendContent.gameObject.SetActive (false);


		m_BtnClose = UIObject.transform.Find("Win/Button_Close").GetComponent<UIButton>();


		// Friend
		m_FriendScrollView 			= UIObject.transform.Find("FriendListContent/FriendListDragPanel").GetComponent<UIScrollView>();
		m_FriendGrid 				= UIObject.transform.Find("FriendListContent/FriendListDragPanel/Grid_FriendList").GetComponent<UIGrid>();
		m_Trans_FriendContents		= UIObject.transform.Find("FriendListContent/FriendListDragPanel/Grid_FriendList/FriendList");
		m_Label_NoFriend			= UIObject.transform.Find ("FriendListContent/Label_Friend").GetComponent<UILabel>();	
		// The empty-list message shows only when FriendManager holds no friends at bind time.
		m_Label_NoFriend.gameObject.SetActive(MonoBehaviourSingleTon<FriendManager>.Instance.GetFriendList().Count == 0);


		m_FriendListToggle			= UIObject.transform.Find ("Tab/Grid/FriendList").GetComponent<UIToggle>();	
		m_RecommendFirendToggle		= UIObject.transform.Find ("Tab/Grid/RecommendFriend").GetComponent<UIToggle>();	


		// Hides the template so that clones made from it start inactive until they are registered.
		m_Trans_FriendContents.gameObject.SetActive(false);

		m_LabelFriendNum			= UIObject.transform.Find ("Win/Label_MyFriendNum").GetComponent<UILabel>();	

		
		// 탭 메뉴에서  친구 목록탭 활성화 되어 있음
		m_FriendListToggle.startsActive = true;


		m_FriendListAbailable		= UIObject.transform.Find ("Tab/Grid/FriendList/Available");
		m_RecommendFirendAbailable  = UIObject.transform.Find ("Tab/Grid/RecommendFriend/Available");		

		m_FriendListAbailableNum	= UIObject.transform.Find ("Tab/Grid/FriendList/Available/Label_Num").GetComponent<UILabel>();
		m_RecommendFirendAbailableNum  = UIObject.transform.Find ("Tab/Grid/RecommendFriend/Available/Label_Num").GetComponent<UILabel>();

		// at first activated : false, at last activated : true
		m_FriendListAbailable.gameObject.SetActive(false);
		m_FriendListAbailableNum.text = string.Empty;

		// at first activated : false, at last activated : true
		m_RecommendFirendAbailable.gameObject.SetActive(false);
		m_RecommendFirendAbailableNum.text = string.Empty;		



		// friend waiting
		m_Label_WaitingNum 			= UIObject.transform.Find("RecommendFriendContent/L/Label_WaitingNum").GetComponent<UILabel>();	
		m_Label_RequestNum		    = UIObject.transform.Find("RecommendFriendContent/L/Label_RequestNum").GetComponent<UILabel>();	

		m_WaitingFriendScrollView 	= UIObject.transform.Find("RecommendFriendContent/L/WaitingFriendDragPanel").GetComponent<UIScrollView>();
		m_WaitingFriendGrid 		= UIObject.transform.Find("RecommendFriendContent/L/WaitingFriendDragPanel/Grid_RecommendList").GetComponent<UIGrid>();
		m_WaitingFriendContents		= UIObject.transform.Find ("RecommendFriendContent/L/WaitingFriendDragPanel/Grid_RecommendList/WaitingFriendList");
		// Hiding the waiting template means waiting clones stay invisible until
		// AddWaitingFriendGameObjectList activates them.
		m_WaitingFriendContents.gameObject.SetActive(false);




		// recommend friend
		m_UIInputFriendSearch		= UIObject.transform.Find ("RecommendFriendContent/R/Btn_Search/Sprite_Inputbg").GetComponent<CustomUIInput>();
		// Submitting the input runs OnClickFriendSearch; the return-key mode set below makes Enter
		// count as a submit.
		EventDelegate.Add (m_UIInputFriendSearch.onSubmit, OnClickFriendSearch);


		m_UIInputFriendSearch.onReturnKey = CustomUIInput.OnReturnKey.Submit;

		UILabel inputLable = UIObject.transform.Find( "RecommendFriendContent/R/Btn_Search/Label").GetComponent<UILabel>();
		// Keeps the search text on one line.
		inputLable.maxLineCount = 1;



		// recommend friend
		m_RecommendFriendScrollView 	= UIObject.transform.Find("RecommendFriendContent/R/RecommendFriendDragPanel").GetComponent<UIScrollView>();
		m_RecommendFriendGrid 		    = UIObject.transform.Find("RecommendFriendContent/R/RecommendFriendDragPanel/Grid_RecommendList").GetComponent<UIGrid>();
		m_RecommendFriendContents		= UIObject.transform.Find ("RecommendFriendContent/R/RecommendFriendDragPanel/Grid_RecommendList/RecommendFriendList");
		m_RecommandFriendRefresh		= UIObject.transform.Find ("RecommendFriendContent/R/Btn_Refresh/sprite_btn").GetComponent<UIButtonEx>();

		// Hides the recommend template so that only registered clones appear in its grid.
		m_RecommendFriendContents.gameObject.SetActive(false);


		// Friend MoreInfo
		m_TransFriendMoreInfo		= UIObject.transform.Find("FriendInfoPanel");
		m_BtnFriendChat			    = UIObject.transform.Find("FriendInfoPanel/Button_FriendChat").GetComponent<UIButtonEx>();
		m_BtnVisit					= UIObject.transform.Find("FriendInfoPanel/Button_Visit").GetComponent<UIButtonEx>();
		m_BtnFriendDelete			= UIObject.transform.Find("FriendInfoPanel/Button_FriendDelete").GetComponent<UIButtonEx>();

		m_BtnMoreInfoClose			= UIObject.transform.Find("FriendInfoPanel/Win/CloseButton").GetComponent<UIButtonEx>();
	}

	/// <summary>
	/// Wires handlers to controls found in BindUIControls. The info panel's delete button shares
	/// the reject handler with the waiting rows' close buttons, so deleting a friend sends a reject
	/// request for the stored UID.
	/// </summary>
	public override void BindUIEvents ()
	{
		base.BindUIEvents ();

		UIForm.BindEvent (m_BtnClose, Close);

		// 탭 선택되면
		UIForm.BindEvent (m_FriendListToggle, OnClickFriendListToggle);
		UIForm.BindEvent (m_RecommendFirendToggle, OnClickRecommendFirendToggle);


		UIForm.BindEvent (m_BtnFriendChat, OnClickFriendChat);
		UIForm.BindEvent (m_BtnVisit, OnClickVisit);
		UIForm.BindEvent (m_BtnMoreInfoClose, OnClickMoreInfoClose);
		UIForm.BindEvent (m_BtnFriendDelete, OnClickFriendReject);
		UIForm.BindEvent (m_RecommandFriendRefresh, OnClickRecommandFriendRefresh);

	}

	public override void Open ()
	{
		base.Open ();
	}

	/// <summary>
	/// Before the form is deleted, reports through NewFriendChangeGrade if the friend tab was
	/// opened since the last report, then resets the flag so the report is not repeated.
	/// </summary>
	public override void Close ()
	{
		if(m_bFirendListCheck)
		{
			MonoBehaviourSingleTon<FriendManager>.Instance.NewFriendChangeGrade();
			m_bFirendListCheck = false;
		}

		Delete();
	}

	/// <summary>
	/// Clones the friend template under the same parent, fills in name, guild, two rank icons and
	/// last-online text, registers the row by UID and requests its portrait. iIDX only sets the
	/// clone name: a template named FriendList with index 3 gives FriendList_3.
	/// </summary>
	public void CreateFriendListContentsPrefab(PROTOCOL.COMMON.FRIEND_INFO info, int iIDX)
	{
		Transform trans = Instantiate(m_Trans_FriendContents) as Transform;
		trans.parent = m_Trans_FriendContents.parent;

		trans.name = string.Format("{0}_{1}", m_Trans_FriendContents.name, iIDX);
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;

		UILabel lName = trans.Find("Info/Label_Name").GetComponent<UILabel>();
		UILabel lGuildName = trans.Find("Info/Label_GuildName").GetComponent<UILabel>();
		UISprite UISprite_Icon_Score = trans.Find("Info2/ScoreInfo/Sprite_Icon_Score").GetComponent<UISprite>();
		UISprite UISprite_Icon_Score2 = trans.Find("Info2/ScoreInfo2/Sprite_Icon_Score2").GetComponent<UISprite>();

		UIButtonEx btnMoreInfo = trans.Find("Btn_MoreInfo/Btn_MoreInfo").GetComponent<UIButtonEx>();
		UILabel lTime = trans.Find("Label_Time").GetComponent<UILabel>();

		Transform trans_new = trans.Find("New");
		// The New badge shows only when i32Grade is 1.
		trans_new.gameObject.SetActive(info.i32Grade == 1);

		UIForm.BindEvent(btnMoreInfo, OnClickFriendMoreInfo);

		// Stores the UID on the button so that OnClickFriendMoreInfo can read it back from
		// UIButton.current.
		btnMoreInfo.data = info.i64FriendUID;

		lName.text = TKString.NEWString(info.szNickName);
		lGuildName.text = TKString.NEWString(info.szGuildName);
		UISprite_Icon_Score.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(info.i32PlunderGrade);

		BaseTable.NrPvPMMR pvpMMR = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(info.i32PVPGrade);
		// pvpMMR is used without a null check, so the table needs an entry for every i32PVPGrade
		// that arrives.
		UISprite_Icon_Score2.spriteName = pvpMMR.spritename;


		// 온라인 시간
		long lCurTime = PublicMethod.GetDueDay(0);
		long lLogOutTime = info.i64LogOutTime;
		// Time since logout; the divisions below treat both values as seconds.
		long lTimeMargin = (lCurTime - lLogOutTime);

		string strText = string.Empty;
		string strExtraText = string.Empty;
		uint iTimeD = 0;
		uint iTimeH = 0;


		iTimeD = (uint)(lTimeMargin / 86400);				// 1d = 86400s
		// iTimeH is the total number of hours, not what is left after whole days: a margin of
		// 90000 s gives iTimeD 1 and iTimeH 25.
		iTimeH = (uint)(lTimeMargin / 3600);				// 1h = 3600s

		
		// Reuses a UIBlink already on the clone or adds one; only online friends get it enabled.
		UIBlink blink = trans.GetComponent< UIBlink >();
		if( blink == null )
		{
			blink = trans.gameObject.AddComponent< UIBlink >();
		}

		// online
		if( info.byActive == 1 )
		{
			// byActive 1 marks an online friend, whose text is a fixed interface string with no
			// parameters.
			strText = ValtaNix.NTextManager.Instance.GetText("Interface", 2693);
			blink.enabled = true;
		}
		// logout time
		else if (iTimeD > 0)
		{
			// One day or more offline: the day template from the text table is passed to
			// CTextParser with param1 as days and param2 as hours, and the result is written back
			// into strText.
			strExtraText = ValtaNix.NTextManager.Instance.GetText("Interface", 2694);

			NrTSingleton<CTextParser>.Instance.ReplaceParam (ref strText,
				new object[] {
					strExtraText,
					"param1", iTimeD,
					"param2", iTimeH
				}
			);

			blink.enabled = false;
		}
		else
		{
			// Less than a full day: only the hour count fills the template, so 7200 s gives 2.
			strExtraText = ValtaNix.NTextManager.Instance.GetText("Interface", 2695);
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref strText, new object[]{ strExtraText, "param", iTimeH } );
			blink.enabled = false;
		}

		lTime.text = strText;


		// The row has to be registered before the portrait request, because
		// UpdateFriendListPortrait finds the row by UID in this dictionary.
		AddFriendGameObjectList(info.i64FriendUID, trans.gameObject);
		// Both callbacks end in UpdateFriendListPortrait; the download callback also caches a
		// successfully downloaded texture in PortraitManager.
		NrTSingleton<PortraitManager>.Instance.SetUserPortrait(info.i64FriendUID, DownloadFriendListPortrait, UpdateFriendListPortrait);

		// The count comes from FriendManager's list rather than from the rows made so far, shown
		// over a fixed 25.
		m_LabelFriendNum.text = string.Format ("{0} / {1}", 
			MonoBehaviourSingleTon<FriendManager>.Instance.GetFriendList().Count,
			25);

		// NoFriend Text
		if (m_Label_NoFriend.gameObject.activeInHierarchy) {
			m_Label_NoFriend.gameObject.SetActive (false);
		}
	}
	/// <summary>
	/// Builds a waiting row the same way as a friend row, but with reject and accept buttons that
	/// carry the UID, and refreshes the waiting and request counters after the row is registered.
	/// </summary>
	public void CreateWaitingFriendContentsPrefab(PROTOCOL.COMMON.FRIEND_INFO info, int iIDX)
	{
	
		Transform trans = Instantiate(m_WaitingFriendContents) as Transform;
		trans.parent = m_WaitingFriendContents.parent;
		
		trans.name = string.Format("{0}_{1}", m_WaitingFriendContents.name, iIDX);
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;



		UILabel lName = trans.Find("Info/Label_Name").GetComponent<UILabel>();
		UILabel lGuildName = trans.Find("Info/Label_GuildName").GetComponent<UILabel>();
		UISprite UISprite_Icon_Score = trans.Find("Info2/ScoreInfo/Sprite_Icon_Score").GetComponent<UISprite>();
		UISprite UISprite_Icon_Score2 = trans.Find("Info2/ScoreInfo2/Sprite_Icon_Score2").GetComponent<UISprite>();


		UIButtonEx btnClose = trans.Find("Btn_Close/sprite_close").GetComponent<UIButtonEx>();
		UIButtonEx btnAccept = trans.Find("Btn_OK/sprite_bg").GetComponent<UIButtonEx>();


		UIForm.BindEvent(btnClose, OnClickFriendReject);
		btnClose.data = info.i64FriendUID;

	
		UIForm.BindEvent(btnAccept, OnClickFriendAccept);
		btnAccept.data = info.i64FriendUID;
		// The accept button shows only when i8Application is 0; otherwise the row offers only the
		// reject button.
		btnAccept.gameObject.SetActive (info.i8Application == 0);

		lName.text = TKString.NEWString(info.szNickName);
		lGuildName.text = TKString.NEWString(info.szGuildName);
		UISprite_Icon_Score.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(info.i32PlunderGrade);

		BaseTable.NrPvPMMR pvpMMR = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(info.i32PVPGrade);
		UISprite_Icon_Score2.spriteName = pvpMMR.spritename;

	
		
		AddWaitingFriendGameObjectList(info.i64FriendUID, trans.gameObject);
		ResetWaitingFriendNum ();

		NrTSingleton<PortraitManager>.Instance.SetUserPortrait(info.i64FriendUID, DownloadWaitingFriendListPortrait, UpdateWaitingFriendListPortrait);
	}
	/// <summary>
	/// Builds a recommend row whose single add button sends a friend application for the stored
	/// UID; no counters change.
	/// </summary>
	public void CreateRecommendFriendContentsPrefab(PROTOCOL.COMMON.FRIEND_INFO info, int iIDX)
	{
	
		Transform trans = Instantiate(m_RecommendFriendContents) as Transform;
		trans.parent = m_RecommendFriendContents.parent;
		
		trans.name = string.Format("{0}_{1}", m_RecommendFriendContents.name, iIDX);
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;



		UILabel lName = trans.Find("Info/Label_Name").GetComponent<UILabel>();
		UILabel lGuildName = trans.Find("Info/Label_GuildName").GetComponent<UILabel>();
		UISprite UISprite_Icon_Score = trans.Find("Info2/ScoreInfo/Sprite_Icon_Score").GetComponent<UISprite>();
		UISprite UISprite_Icon_Score2 = trans.Find("Info2/ScoreInfo2/Sprite_Icon_Score2").GetComponent<UISprite>();


		UIButtonEx btnAdd = trans.Find("Btn_AddFriend/sprite_bg").GetComponent<UIButtonEx>();


		UIForm.BindEvent(btnAdd, OnClickFriendApplication);
		btnAdd.data = info.i64FriendUID;

		lName.text = TKString.NEWString(info.szNickName);
		lGuildName.text = TKString.NEWString(info.szGuildName);
		UISprite_Icon_Score.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(info.i32PlunderGrade);

		BaseTable.NrPvPMMR pvpMMR = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(info.i32PVPGrade);
		UISprite_Icon_Score2.spriteName = pvpMMR.spritename;

		
		AddRecommendFriendGameObjectList(info.i64FriendUID, trans.gameObject);


		NrTSingleton<PortraitManager>.Instance.SetUserPortrait(info.i64FriendUID, DownloadRecommendFriendListPortrait, UpdateRecommendFriendListPortrait);


	}
	/// <summary>
	/// bFirend true removes a friend row and false removes a waiting row; recommend rows are
	/// removed through DelRecommendFriendGameObjectList instead.
	/// </summary>
	public void	DeleteFriend(bool bFirend,long i64UID)
	{
		if (bFirend)
		{
			DelFriendGameObjectList(i64UID);
		}
		else
		{
			DelWaitingFriendGameObjectList(i64UID);	
		}
	}

	/// <summary>
	/// Moves a user from the waiting list to the friend list by destroying the waiting row and
	/// creating a friend row, using the current friend-row count as its name index.
	/// </summary>
	public void AcceptFriend(PROTOCOL.COMMON.FRIEND_INFO info)
	{
	
		DelWaitingFriendGameObjectList(info.i64FriendUID);
		// create friend
		CreateFriendListContentsPrefab(info, m_FriendGameObjectList.Count);
		m_bFirendListCheck = false;
	}

	#region FriendList
	/// <summary>
	/// Stores and activates the clone only for a new UID; the clone starts inactive because its
	/// template is inactive.
	/// </summary>
	void AddFriendGameObjectList(long i64UID, GameObject go)
	{
		// add list
		if(! m_FriendGameObjectList.ContainsKey(i64UID))
		{
			m_FriendGameObjectList.Add(i64UID, go);
			go.SetActive(true);
		}

		// Lays out the grid again and resets the scroll view after every add, so the new row takes
		// its place at once.
		m_FriendGrid.Reposition();
		m_FriendScrollView.ResetPosition();	
	}
	/// <summary>
	/// Returns null when the UID has no row; the portrait update relies on that to ignore rows
	/// removed while a download was pending.
	/// </summary>
	GameObject GetFriendGameObject(long i64UID)
	{
		GameObject go = null;

		if(m_FriendGameObjectList.ContainsKey(i64UID))
		{
			go = m_FriendGameObjectList[i64UID];
		}

		return go;
	}
	void DelFriendGameObjectList(long i64UID)
	{
		if(m_FriendGameObjectList.ContainsKey(i64UID))
		{
			// DestroyImmediate removes the row at once, so the Reposition below no longer lays it
			// out; a deferred Destroy would still leave it in place this frame.
			DestroyImmediate(m_FriendGameObjectList[i64UID]);
			m_FriendGameObjectList.Remove(i64UID);
		}

		m_FriendGrid.Reposition();
		m_FriendScrollView.ResetPosition();
		m_Label_NoFriend.gameObject.SetActive(MonoBehaviourSingleTon<FriendManager>.Instance.GetFriendList().Count == 1);					
	}
	public int GetFriendGameObjectListCount()
	{
		return m_FriendGameObjectList.Count;
	}
	/// <summary>
	/// Destroys every tracked row, then empties the dictionary; the template is not in the
	/// dictionary and survives to be cloned again.
	/// </summary>
	public void ClearFriendGameObjectList()
	{
		IEnumerator enumerator = m_FriendGameObjectList.Values.GetEnumerator();
		while(enumerator.MoveNext())
		{
			DestroyImmediate((GameObject)enumerator.Current);
		}
		m_FriendGameObjectList.Clear();

		m_FriendGrid.Reposition();
		m_FriendScrollView.ResetPosition();
	}
	#endregion
	
	#region WaitingFriendList
	/// <summary>
	/// Waiting-list counterpart of AddFriendGameObjectList: a repeated UID is skipped, and the grid
	/// and scroll view are reset after every call.
	/// </summary>
	void AddWaitingFriendGameObjectList(long i64UID, GameObject go)
	{
		// add list
		if(! m_WaitingFriendGameObjectList.ContainsKey(i64UID))
		{
			m_WaitingFriendGameObjectList.Add(i64UID, go);
			go.SetActive(true);
		}

		m_WaitingFriendGrid.Reposition();
		m_WaitingFriendScrollView.ResetPosition();	
	}
	/// <summary>
	/// Returns the waiting row for a UID, or null when none is registered.
	/// </summary>
	GameObject GetWaitingFriendGameObjectList(long i64UID)
	{
		GameObject go = null;
		
		if(m_WaitingFriendGameObjectList.ContainsKey(i64UID))
		{
			go = m_WaitingFriendGameObjectList[i64UID];
		}
		
		return go;
	}

	/// <summary>
	/// Destroys the waiting row immediately so the following Reposition sees the grid without it;
	/// an unknown UID only triggers the relayout.
	/// </summary>
	void DelWaitingFriendGameObjectList(long i64UID)
	{
		if(m_WaitingFriendGameObjectList.ContainsKey(i64UID))
		{
			DestroyImmediate(m_WaitingFriendGameObjectList[i64UID]);
			m_WaitingFriendGameObjectList.Remove(i64UID);
		}

		m_WaitingFriendGrid.Reposition();
		m_WaitingFriendScrollView.ResetPosition();					
	}
	public int GetWaitingFriendGameObjectListCount()
	{
		return m_WaitingFriendGameObjectList.Count;
	}
	/// <summary>
	/// Destroys every waiting row and empties the dictionary before the grid is laid out again.
	/// </summary>
	public void ClearWaitingFriendGameObjectList()
	{
		IEnumerator enumerator = m_WaitingFriendGameObjectList.Values.GetEnumerator();
		while(enumerator.MoveNext())
		{
			DestroyImmediate((GameObject)enumerator.Current);
		}
		m_WaitingFriendGameObjectList.Clear();

		m_WaitingFriendGrid.Reposition();
		m_WaitingFriendScrollView.ResetPosition();
	}
	#endregion
	
	#region RecommendList
	/// <summary>
	/// Recommend-list counterpart of AddFriendGameObjectList, with the same skip of repeated UIDs.
	/// </summary>
	void AddRecommendFriendGameObjectList(long i64UID, GameObject go)
	{
		// add list
		if(! m_RecommendFriendGameObjectList.ContainsKey(i64UID))
		{
			m_RecommendFriendGameObjectList.Add(i64UID, go);
			go.SetActive(true);
		}

		m_RecommendFriendGrid.Reposition();
		m_RecommendFriendScrollView.ResetPosition();	
	}
	GameObject GetRecommendFriendGameObjectList(long i64UID)
	{
		GameObject go = null;
		
		if(m_RecommendFriendGameObjectList.ContainsKey(i64UID))
		{
			go = m_RecommendFriendGameObjectList[i64UID];
		}
		
		return go;
	}

	/// <summary>
	/// Public so that callers outside this class can drop a single recommend row, for example after
	/// an application is sent for it.
	/// </summary>
	public void DelRecommendFriendGameObjectList(long i64UID)
	{
		if(m_RecommendFriendGameObjectList.ContainsKey(i64UID))
		{
			DestroyImmediate(m_RecommendFriendGameObjectList[i64UID]);
			m_RecommendFriendGameObjectList.Remove(i64UID);
		}

		m_RecommendFriendGrid.Reposition();
		m_RecommendFriendScrollView.ResetPosition();					
	}
	/// <summary>
	/// Destroys every recommend row; ResetRecommandList calls this before rebuilding from
	/// FriendManager.
	/// </summary>
	public void ClearRecommendFriendGameObjectList()
	{
		IEnumerator enumerator = m_RecommendFriendGameObjectList.Values.GetEnumerator();
		while(enumerator.MoveNext())
		{
			DestroyImmediate((GameObject)enumerator.Current);
		}
		m_RecommendFriendGameObjectList.Clear();

		m_RecommendFriendGrid.Reposition();
		m_RecommendFriendScrollView.ResetPosition();
	}
	public int GetRecommendFriendGameObjectListCount()
	{
		return m_RecommendFriendGameObjectList.Count;
	}
	#endregion
	
	/// <summary>
	/// Rebuilds all friend rows from FriendManager, with the list index i naming each clone; hiding
	/// the template afterwards keeps it out of view.
	/// </summary>
	public void ResetFriendList()
	{
		ClearFriendGameObjectList();

		List<PROTOCOL.COMMON.FRIEND_INFO> listFriend = MonoBehaviourSingleTon<FriendManager>.Instance.GetFriendList();
		for (int i = 0; i < listFriend.Count; i++)
		{
			CreateFriendListContentsPrefab(listFriend[i], i);
		}

		m_Trans_FriendContents.gameObject.SetActive(false);
	}
	/// <summary>
	/// Rebuilds waiting rows from FriendManager's waiting list; each created row also refreshes the
	/// counters.
	/// </summary>
	public void ResetWaitingList()
	{
		ClearWaitingFriendGameObjectList();
		
		List<PROTOCOL.COMMON.FRIEND_INFO> listFriend = MonoBehaviourSingleTon<FriendManager>.Instance.GetWaitingList();
		for (int i = 0; i < listFriend.Count; i++)
		{
			CreateWaitingFriendContentsPrefab(listFriend[i], i);
		}
		
		m_WaitingFriendContents.gameObject.SetActive(false);
	}

	/// <summary>
	/// Rebuilds recommend rows from FriendManager's recommend list; the refresh button and the
	/// search only send requests and do not call this.
	/// </summary>
	public void ResetRecommandList()
	{
		ClearRecommendFriendGameObjectList();
		
		List<PROTOCOL.COMMON.FRIEND_INFO> listFriend = MonoBehaviourSingleTon<FriendManager>.Instance.GetRecommandList();
		for (int i = 0; i < listFriend.Count; i++)
		{
			CreateRecommendFriendContentsPrefab(listFriend[i], i);
		}
		
		m_RecommendFriendContents.gameObject.SetActive(false);
	}
	/// <summary>
	/// Shows the received-request count and the sent-application count from FriendManager, each
	/// over a fixed 10.
	/// </summary>
	void ResetWaitingFriendNum()
	{
		// curCont/maxCount
		// 수락 대기(m_Label_WaitingNum)
		// 요청 보낸 수(m_Label_RequestNum)

		m_Label_WaitingNum.text		= string.Format ("{0}/{1}", 
		                                             	MonoBehaviourSingleTon<FriendManager>.Instance.GetReceiveList().Count,
		                                           		10);

		m_Label_RequestNum.text		= string.Format ("{0}/{1}", 
		                                           		MonoBehaviourSingleTon<FriendManager>.Instance.GetApplicationList().Count,
		                                            	10);
	}

#region friend list

	// friend list or recomamend friend
	void OnClickFriendListToggle()
	{
		// UIToggle calls this on both select and deselect, so only the toggle turning on is
		// handled.
		if (!UIToggle.current.value)
		{
			return;
		}

		// off informations
		m_TransFriendMoreInfo.gameObject.SetActive(false);

		m_TransFriendListContent.gameObject.SetActive(true);
		m_TransRecommendFriendContent.gameObject.SetActive(false);

		//  자동으로 리스트 요청을 해줘야 했음.
		MonoBehaviourSingleTon<FriendManager>.Instance.Send_GS_FRIEND_LIST_GET_REQ(FriendManager.eListGetType.LGT_FRIEND_UI_OPEN);


		// Marks the friend tab as viewed so that Close reports through NewFriendChangeGrade.
		if (! m_bFirendListCheck)
		{
			m_bFirendListCheck = true;									
	
		}

	// The empty-list message follows FriendManager's current friend count.
	m_Label_NoFriend.gameObject.SetActive(MonoBehaviourSingleTon<FriendManager>.Instance.GetFriendList().Count == 0);
	}
	
	void OnClickRecommendFirendToggle()
	{
		// Handles only the toggle turning on, as in the friend tab handler.
		if (!UIToggle.current.value)
		{
			return;
		}
		
		// off informations
		m_TransFriendMoreInfo.gameObject.SetActive(false);
		
		
		m_TransFriendListContent.gameObject.SetActive(false);
		m_TransRecommendFriendContent.gameObject.SetActive(true);

		// Requests the recommend list and then refreshes the counters from FriendManager's current
		// lists.
		MonoBehaviourSingleTon<FriendManager>.Instance.Send_GS_FRIEND_RECOMMAND_LIST_GET_REQ();
		
		ResetWaitingFriendNum ();

	}

	/// <summary>
	/// Handles both the waiting rows' close button and the info panel's delete button: reads the
	/// UID from the clicked button, sends a reject and hides the info panel.
	/// </summary>
	void OnClickFriendReject()
	{
		// The cast needs UIButton.current to be a UIButtonEx whose data holds a boxed long, as the
		// row builders and OnClickFriendMoreInfo set it.
		long i64UID =  (long)((UIButtonEx)UIButton.current).data;

		// send reject friend
		MonoBehaviourSingleTon<FriendManager>.Instance.Send_GS_FRIEND_REJECT_REQ(i64UID);

		m_TransFriendMoreInfo.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sends an accept for the UID on the clicked waiting row; the row stays on screen until other
	/// code calls AcceptFriend or a delete method.
	/// </summary>
	void OnClickFriendAccept()
	{
		long i64UID =  (long)((UIButtonEx)UIButton.current).data;
		
		// send accept friend
		MonoBehaviourSingleTon<FriendManager>.Instance.Send_GS_FRIEND_ACCEPT_REQ(i64UID);
	}

	/// <summary>
	/// Sends a friend application for the UID on the clicked recommend row.
	/// </summary>
	void OnClickFriendApplication()
	{
		long i64UID =  (long)((UIButtonEx)UIButton.current).data;

		
		// send friend application
		MonoBehaviourSingleTon<FriendManager>.Instance.Send_GS_FRIEND_APPLICATION_SET_REQ(i64UID);
	}

	void OnClickFriendMoreInfo()
	{
		// show friend moreinfo
		long i64UID =  (long)((UIButtonEx)UIButton.current).data;

		// Opens the shared panel and hands the row's UID to each of its action buttons.
		m_TransFriendMoreInfo.gameObject.SetActive(true);

		m_BtnFriendChat.data = i64UID;
		m_BtnVisit.data = i64UID;
		m_BtnFriendDelete.data = i64UID;
	}
	/// <summary>
	/// Only hides the info panel.
	/// </summary>
	void OnClickFriendChat()
	{
		m_TransFriendMoreInfo.gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds a territory-visit packet for the UID stored on the visit button and sends it straight
	/// through the packet sender rather than through FriendManager.
	/// </summary>
	void OnClickVisit()
	{
		// ask visit
		long i64UID =  (long)((UIButtonEx)UIButton.current).data;

		GS_TERRITORY_VISIT_REQ kReq = new GS_TERRITORY_VISIT_REQ();
		kReq.visitUserID = i64UID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_REQ, kReq);
		
		m_TransFriendMoreInfo.gameObject.SetActive(false);
	}

	void OnClickMoreInfoClose()
	{
		m_TransFriendMoreInfo.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sends the recommend-list request again, without changing the tab.
	/// </summary>
	void OnClickRecommandFriendRefresh()
	{
		MonoBehaviourSingleTon<FriendManager>.Instance.Send_GS_FRIEND_RECOMMAND_LIST_GET_REQ();
	}

	/// <summary>
	/// Sends the raw input text as the search term; the search runs from the input's submit event.
	/// </summary>
	void OnClickFriendSearch()
	{
		MonoBehaviourSingleTon<FriendManager>.Instance.Send_GS_FRIEND_USER_SEARCH_REQ(m_UIInputFriendSearch.value);
	}


#endregion

#region 3rd Etc
	/// <summary>
	/// Download callback: gets the user ID back from the download URL, updates the friend row, and
	/// caches the texture in PortraitManager only on success; yield break makes this an iterator
	/// that ends at once.
	/// </summary>
	IEnumerator DownloadFriendListPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture;

		UpdateFriendListPortrait(userID, texture, error);

		if (! error)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}

		yield break;
	}

	/// <summary>
	/// Replaces the row's face sprite with the texture by hiding the sprite and putting a UITexture
	/// of the same depth and size on the same object; later calls reuse that UITexture.
	/// </summary>
	void UpdateFriendListPortrait(long userID, Texture texture, bool error)
	{
		if (error) return;

		GameObject go = GetFriendGameObject(userID);
		if (go == null) return;
		if (texture == null) return;

		UISprite spriteFace = go.transform.Find("Info/Sprite_Face").GetComponent<UISprite>();
		if (spriteFace == null) return;

		spriteFace.enabled = false;

		UITexture uiTexture = spriteFace.transform.GetComponent<UITexture>();
		if (uiTexture == null)
		{
			uiTexture = spriteFace.gameObject.AddComponent<UITexture>();
			uiTexture.depth = spriteFace.depth;
			uiTexture.SetDimensions(spriteFace.width, spriteFace.height);
		}

		uiTexture.mainTexture = texture;
	}


	/// <summary>
	/// Waiting-list download callback; like the friend one, it caches only a texture that
	/// downloaded without error.
	/// </summary>
	IEnumerator DownloadWaitingFriendListPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture;
		
		UpdateWaitingFriendListPortrait(userID, texture, error);
		
		if (! error)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Applies a portrait to a waiting row through the same sprite-to-texture swap; unknown UIDs
	/// and failed downloads are ignored.
	/// </summary>
	void UpdateWaitingFriendListPortrait(long userID, Texture texture, bool error)
	{
		if (error) return;
		
		GameObject go = GetWaitingFriendGameObjectList(userID);
		if (go == null) return;
		if (texture == null) return;

		UISprite spriteFace = go.transform.Find("Info/Sprite_Face").GetComponent<UISprite>();
		if (spriteFace == null) return;

		spriteFace.enabled = false;

		UITexture uiTexture = spriteFace.transform.GetComponent<UITexture>();
		if (uiTexture == null)
		{
			uiTexture = spriteFace.gameObject.AddComponent<UITexture>();
			uiTexture.depth = spriteFace.depth;
			uiTexture.SetDimensions(spriteFace.width, spriteFace.height);
		}

		uiTexture.mainTexture = texture;
	}

	/// <summary>
	/// Recommend-list download callback with the same update and cache steps.
	/// </summary>
	IEnumerator DownloadRecommendFriendListPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture;
		
		UpdateRecommendFriendListPortrait(userID, texture, error);
		
		if (! error)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Applies a portrait to a recommend row; it returns early when the UID has no row, for example
	/// after a refresh cleared the list.
	/// </summary>
	void UpdateRecommendFriendListPortrait(long userID, Texture texture, bool error)
	{
		if (error) return;
		
		GameObject go = GetRecommendFriendGameObjectList(userID);
		if (go == null) return;
		if (texture == null) return;

		UISprite spriteFace = go.transform.Find("Info/Sprite_Face").GetComponent<UISprite>();
		if (spriteFace == null) return;

		spriteFace.enabled = false;

		UITexture uiTexture = spriteFace.transform.GetComponent<UITexture>();
		if (uiTexture == null)
		{
			uiTexture = spriteFace.gameObject.AddComponent<UITexture>();
			uiTexture.depth = spriteFace.depth;
			uiTexture.SetDimensions(spriteFace.width, spriteFace.height);
		}

		uiTexture.mainTexture = texture;
	}
#endregion
}
