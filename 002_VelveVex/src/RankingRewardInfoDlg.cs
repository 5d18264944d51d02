/*
 * Shows the player's daily ranking rewards in two parallel panels, one for the realm ranking and
 * one for the strategy ranking. Each panel has a start button that takes the place of its rank
 * display when no reward entry exists. Open calls Set_Data, which reads each ranking's reward
 * entry from RankingRewardManager, sets the grade icon and rank, and looks up the matching row in
 * the daily reward table. The panel then clones a hidden template row once per reward into its
 * grid. Both panels share the RewardInfoUI logic, and their subclasses differ only in which child
 * objects they bind. A coroutine puts off the grid layout until the end of the frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.GAME;
using ValtaNix;

public class RankingRewardInfoDlg : UIForm
{
	//========================================================================
	// Member Variables
	//========================================================================
	// UI Name
	public static string UI_NAME = "Ranking_Reward";

	/// <summary>
	/// Base class for one ranking panel. Its constructor binds nothing, so a subclass constructor
	/// must fill every field, including List_RewardItemInfo, before any other member is called.
	/// </summary>
	public class RewardInfoUI
	{
		public Transform	Trans_Rank;
		public Transform	Trans_Start;
		public UISprite		Sprite_RankIcon;
		public UILabel		Label_Rank;
		public UIButton		Btn_StartOn;

		public UIGrid		Grid_ItemList;
		public Transform	Trans_CopyObj;

		/// <summary>
		/// Reward rows currently cloned into the grid. Clear_RewardItemInfo destroys them and
		/// empties this list before each refill.
		/// </summary>
		public List<RewardItem_Info>	List_RewardItemInfo;
		
		public class RewardItem_Info
		{
			public Transform		Trans_Root;
			public UISprite			Sprite_Icon;
			public UILabel			Label_Level;
			public UILabel			Label_Num;

			public void Set_Atlas(UIAtlas a_Atlas)
			{
				Sprite_Icon.atlas = a_Atlas;
			}

			public void Set_Sprite(string a_strImageName)
			{
				Sprite_Icon.spriteName = a_strImageName;
			}
		
			public void Set_Label_Level(int a_nLevel)
			{
				// A level of 0 or less hides the label, so currency rewards, which pass level 0,
				// show no level.
				bool	bActive = (a_nLevel > 0)?(true):(false);
				Label_Level.gameObject.SetActive(bActive);

				Label_Level.text = a_nLevel.ToString();
			}

			public void Set_Label_Num(int a_nNum)
			{
				bool	bActive = (a_nNum > 0)?(true):(false);
				Label_Num.gameObject.SetActive(bActive);

				// N0 adds group separators and no decimals, so 12345 becomes "12,345" under an
				// English culture. A count of 0 or less hides the label.
				Label_Num.text = string.Format("{0:N0}", a_nNum);
			}
		};

		public RewardInfoUI(GameObject RootObject)
		{
		}

		private Transform CopyObject(int index)
		{
			// The clone takes the template's parent and scale and is switched on, because the
			// template itself is kept inactive. Its name is prefixed with the reward index, so
			// index 2 gives "2_ItemList".
			GameObject		NewObject = Object.Instantiate(Trans_CopyObj.gameObject) as GameObject;
			NewObject.transform.parent = Trans_CopyObj.parent;
			NewObject.transform.localScale = Trans_CopyObj.localScale;
			NewObject.name = string.Format("{0}_{1}", index, Trans_CopyObj.name);
			NewObject.SetActive (true);

			return NewObject.transform;
		}

		public void Clear_RewardItemInfo()
		{
			// Entries whose root is already gone are skipped for destruction, but every entry is
			// dropped from the list.
			for(int i = 0; i < List_RewardItemInfo.Count; i++)
			{
				if( List_RewardItemInfo[i].Trans_Root != null)
					Object.Destroy( List_RewardItemInfo[i].Trans_Root.gameObject);
			}
			List_RewardItemInfo.Clear();
		}

		public RewardItem_Info Bind_RewardItemInfo(Transform Trans_Child)
		{
			RewardItem_Info		Reward_Info = new RewardItem_Info();
			Reward_Info.Trans_Root = Trans_Child;

			// Each clone is expected to carry children named Sprite_Face, Label_Level and
			// Label_count.
			BindControl(Trans_Child, ref Reward_Info.Sprite_Icon, "Sprite_Face");
			BindControl(Trans_Child, ref Reward_Info.Label_Level, "Label_Level");
			BindControl(Trans_Child, ref Reward_Info.Label_Num, "Label_count");

			return Reward_Info;
		}

		public void Set_Rank(int a_nRank)
		{
			Label_Rank.text = a_nRank.ToString();
		}
	
		public void Set_Sprite_Grade(string a_strSpriteName)
		{
			Sprite_RankIcon.spriteName = a_strSpriteName;
		}

		/// <summary>
		/// Shows either the rank panel or the start button, never both at once.
		/// </summary>
		public void Active_ExistGrade(bool IsExistGrade)
		{
			Trans_Rank.gameObject.SetActive(IsExistGrade);
			Trans_Start.gameObject.SetActive(!IsExistGrade);
		}

		public void Set_Data(BaseTable.NrDailyRankingRewardInfo data)
		{
			// Old rows are removed first, so reopening the dialog doesn't stack the rewards twice.
			Clear_RewardItemInfo();
			int		Index = 0;

			// The call order fixes the row order in the grid: gem, gold, exploit, exploit boost,
			// item, rune. Each helper adds at most one row and advances Index only when it adds
			// one, so Index always equals the number of rows added so far.
			Set_Cash(ref Index, data.reward_gem);
			Set_Gold(ref Index, data.reward_gold);
			Set_Exploit(ref Index, data.reward_exploit);
			Set_ExploitBoost(ref Index, data.reward_boostkind);
			Set_Item(ref Index, data.reward_item_kind, data.reward_item_level, data.reward_item_num);
			Set_Rune(ref Index, data.reward_rune_kind, data.reward_rune_level);			
		
		}

		public void Reposition()
		{
			Grid_ItemList.Reposition();
		}

		/// <summary>
		/// Shared path for every reward kind. It clones the template, binds its controls, sets the
		/// icon and labels from the item table, records the row, and then bumps the caller's index.
		/// </summary>
		private void Set_DetailData(ref int index, int ItemKind, int ItemLevel, int ItemNum)
		{
			Transform Trans_Child = CopyObject(index);
			RewardItem_Info		Reward_Info = Bind_RewardItemInfo(Trans_Child);

			// A null atlas, caused by a missing table row or a failed load, leaves the template's
			// atlas on the clone, and only the sprite name changes.
			UIAtlas		Atlas = Get_Atlas(ItemKind);
			if( Atlas != null)
			{
				Reward_Info.Set_Atlas(Atlas);
			}

			string	strImageName = Get_Item_SpriteName(ItemKind);
			Reward_Info.Set_Sprite(strImageName);

			Reward_Info.Set_Label_Level(ItemLevel);
			Reward_Info.Set_Label_Num(ItemNum);

			List_RewardItemInfo.Add(Reward_Info);

			index++;
		}

		private void Set_Cash(ref int index, int a_nCash)
		{
			if( a_nCash <= 0)
				return ;

			// Currency rewards go through the item table under fixed item kinds with level 0, so
			// no level label appears for them.
			Set_DetailData(ref index, 99998, 0, a_nCash);
		}

		private void Set_Gold(ref int index, int a_nGold)
		{
			if( a_nGold <= 0)
				return ;
	
			Set_DetailData(ref index, 99997, 0, a_nGold);
		}

		private void Set_Exploit(ref int index, int a_nExploit)
		{
			if( a_nExploit <= 0)
				return ;
		
			Set_DetailData(ref index, 99999, 0, a_nExploit);
		}

		private void Set_Item(ref int index, int a_nItemKind, int a_nItemLevel, int a_nItemNum)
		{
			// An item kind of 0 or less means there is no item reward. A positive kind with a
			// count of 0 still adds a row, but its count label is hidden.
			if( a_nItemKind <= 0 )
				return ;

			Set_DetailData(ref index, a_nItemKind, a_nItemLevel, a_nItemNum);
		}

		private void Set_Rune(ref int index, int a_nRuneKind, int a_nRuneLevel)
		{
			if( a_nRuneKind <= 0)
				return ;
		
			// Runes always show a count of 1.
			Set_DetailData(ref index, a_nRuneKind, a_nRuneLevel, 1);
		}

		private void Set_ExploitBoost(ref int index, int a_nExploitBoostKind)
		{
			if( a_nExploitBoostKind <= 0)
				return ;

			// The boost kind is resolved through the boost table. A missing row, or a boost type
			// other than 1 or 2, adds no row and leaves the index unchanged.
			BaseTable.NrExploitBoostInfo	Table_ExploitBoost = NrTSingleton<BaseTable.TableExploitBoost>.Instance.Get(a_nExploitBoostKind);
			if(Table_ExploitBoost != null)
			{
				// Type 2 shows its day count and type 1 its win count, each under its own fixed
				// item kind.
				if( Table_ExploitBoost.boosttype == 2)
				{
					Set_DetailData(ref index, 951, 0, Table_ExploitBoost.daycount);
				}
				else if( Table_ExploitBoost.boosttype == 1)
				{
					Set_DetailData(ref index, 950, 0, Table_ExploitBoost.wincount);
				}
			}
		}		

		/// <summary>
		/// Returns null, with an error logged, when the item row is missing. Also returns null when
		/// the atlas object under ArtResources/UI fails to load.
		/// </summary>
		public UIAtlas Get_Atlas(int itemkind)
		{
			BaseTable.NrItemBasicInfo		Table_ItemInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(itemkind);
			if( Table_ItemInfo == null)
			{
				NDebug.LogError("NrItemBasicInfo is null : {0}", itemkind);
				return null;
			}

			string		strURI = string.Format("ArtResources/UI/{0}", Table_ItemInfo.icon_atlas);
			GameObject	AtlasObject = TsLoaderManager.Instance.Load_Object(strURI, TsLoadRequest.LoadType.None);
			if( AtlasObject == null)
				return null;

			return AtlasObject.GetComponent<UIAtlas>();
		}

		public string Get_Item_SpriteName(int itemkind)
		{
			BaseTable.NrItemBasicInfo		Table_ItemInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(itemkind);
			if( Table_ItemInfo == null)
			{
				NDebug.LogError("NrItemBasicInfo is null : {0}", itemkind);
				return string.Empty;
			}

			return Table_ItemInfo.icon_sprite;
		}
	}
	/// <summary>
	/// Binds the realm panel: the rank label, grade sprite and item grid under Realm_Rank. The
	/// Button_RealmStart object serves as both Trans_Start and Btn_StartOn.
	/// </summary>
	public class Realm_Info_UI : RewardInfoUI
	{
		public Realm_Info_UI(GameObject RootObject) : base(RootObject)
		{
			Trans_Rank = NkUtil.GetChildNoRecursive(RootObject.transform, "Realm_Rank");
			BindControl(Trans_Rank, ref Label_Rank, "Label_RealmScore");
			BindControl(Trans_Rank, ref Sprite_RankIcon, "Sprite_Realm_Rank");

			Transform	TransItemGrid = NkUtil.GetChildNoRecursive(Trans_Rank, "DragPanel_Realm_Item");
			BindControl(TransItemGrid, ref Grid_ItemList, "ItemGrid");		

			// The template row is found under the drag panel and hidden, so only the clones show
			// in the grid.
			Trans_CopyObj = NkUtil.GetChild(TransItemGrid, "ItemList");
			Trans_CopyObj.gameObject.SetActive(false);

			Trans_Start = NkUtil.GetChildNoRecursive(RootObject.transform, "Button_RealmStart");
			BindControl(RootObject.transform, ref Btn_StartOn, "Button_RealmStart");

            // Must be set here because the base constructor leaves it null and
            // Clear_RewardItemInfo iterates it.
            List_RewardItemInfo = new List<RewardItem_Info>();
		}
	}

	public class Strategy_Info_UI : RewardInfoUI
	{
		public Strategy_Info_UI(GameObject RootObject) : base(RootObject)
		{
			Trans_Rank = NkUtil.GetChildNoRecursive(RootObject.transform, "Strategy_Rank");
			BindControl(Trans_Rank, ref Label_Rank, "Label_StrategyScore");
			BindControl(Trans_Rank, ref Sprite_RankIcon, "Sprite_Strategy_Rank");
	
			Transform	TransItemGrid = NkUtil.GetChildNoRecursive(Trans_Rank, "DragPanel_Strategy_Item");
			BindControl(TransItemGrid, ref Grid_ItemList, "ItemGrid");		
			
			Trans_CopyObj = NkUtil.GetChild(TransItemGrid, "ItemList");
			Trans_CopyObj.gameObject.SetActive(false);

			Trans_Start = NkUtil.GetChildNoRecursive(RootObject.transform, "Button_StrategyStart");
			BindControl(RootObject.transform, ref Btn_StartOn, "Button_StrategyStart");

            List_RewardItemInfo = new List<RewardItem_Info>();
		}
	}

	private Realm_Info_UI		m_Realm_Info_UI;
	private Strategy_Info_UI	m_Strategy_Info_UI;

	private UIButtonEx			m_Btn_Close;		

	public override void BindUIControls()
	{
		// Both the Realm and Strategy objects must exist under the form's root, or the panel
		// constructors fail on a null transform.
		Transform obj = NkUtil.GetChildNoRecursive(UIObject.transform, "Realm");
		m_Realm_Info_UI = new Realm_Info_UI(obj.gameObject);
	
		obj = NkUtil.GetChildNoRecursive(UIObject.transform, "Strategy");
		m_Strategy_Info_UI = new Strategy_Info_UI(obj.gameObject);

		BindControl(UIObject.transform, ref m_Btn_Close, "CloseButton");
	}

	public override void BindUIEvents()
	{
		BindEvent(m_Realm_Info_UI.Btn_StartOn, OnClick_RealmStart);
		BindEvent(m_Strategy_Info_UI.Btn_StartOn, OnClick_StrategyStart);
		BindEvent(m_Btn_Close, Close);
	}

	public override void Open()
	{
		base.Open();
		
		Set_Data();
	}

	/// <summary>
	/// The realm panel reads RankingRewardManager slot 2 and the strategy panel reads slot 1. The
	/// realm grade icon comes from the ranking group table, and the strategy icon from the PVP
	/// grade icon helper.
	/// </summary>
	public void Set_Data()
	{
		PROTOCOL.COMMON.RANKING_REWARD_INFO		Reward_Info = null;

		Reward_Info = NrTSingleton<RankingRewardManager>.Instance.GetData(2);
		if( Reward_Info != null)
		{
			string		strRankingIcon = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(Reward_Info.i32Grade);
			
			m_Realm_Info_UI.Set_Sprite_Grade(strRankingIcon);
			m_Realm_Info_UI.Set_Rank(Reward_Info.i32Rank);
			m_Realm_Info_UI.Active_ExistGrade(true);
			
			// The reward row is keyed by rank type, grade and rank. When no row matches, the grade
			// and rank still show, but the grid is not refilled.
			BaseTable.NrDailyRankingRewardInfo	Table_RewardInfo = NrTSingleton<BaseTable.TableDailyRankingReward>.Instance.Get(Reward_Info.byRankType, Reward_Info.i32Grade, Reward_Info.i32Rank);
			if( Table_RewardInfo != null)
			{
				m_Realm_Info_UI.Set_Data(Table_RewardInfo);
			}
		}
		else
		{
			m_Realm_Info_UI.Active_ExistGrade(false);
			NDebug.LogError("SiegeInfo is null");
		}

		Reward_Info = NrTSingleton<RankingRewardManager>.Instance.GetData(1);
		if( Reward_Info != null)
		{
			string		strPVPGrade = GlobalFunc.GetPVPGradeIconText(Reward_Info.i32Grade);
			
			m_Strategy_Info_UI.Set_Sprite_Grade(strPVPGrade);
			m_Strategy_Info_UI.Set_Rank(Reward_Info.i32Rank);
			m_Strategy_Info_UI.Active_ExistGrade(true);
			
			BaseTable.NrDailyRankingRewardInfo	Table_RewardInfo = NrTSingleton<BaseTable.TableDailyRankingReward>.Instance.Get(Reward_Info.byRankType, Reward_Info.i32Grade, Reward_Info.i32Rank);
			if( Table_RewardInfo != null)
			{
				m_Strategy_Info_UI.Set_Data(Table_RewardInfo);
			}

		}
		else
		{
			m_Strategy_Info_UI.Active_ExistGrade(false);
			NDebug.LogError("PVPInfo is null");
		}	
		
		// Both grids are repositioned later, in one pass.
		StartCoroutine(Reset_RewardItem_Position());
	}	

	IEnumerator Reset_RewardItem_Position()
	{
		// Object.Destroy only takes effect after the current frame's update. Waiting here lets the
		// grids lay out without the rows that Set_Data removed.
		yield return new WaitForEndOfFrame();
		
		m_Realm_Info_UI.Reposition();
		m_Strategy_Info_UI.Reposition();
	}

	private void OnClick_RealmStart()
	{
		// 대륙랭킹 시작
		NDebug.Log("OnClick_RealmStart");

		// A click made while the camera is moving is ignored, and the dialog stays open.
		if (Lobby. LOBBY.IsNowCameraMove () == true)
		{
			NDebug.LogError ("Is Already CameraMove");
			return;
		}

		// This dialog and any visible Ranking_Total form are both closed before the lobby state
		// changes and the camera-driven dialog opens after 0.7.
		Close();

		Ranking_TotalDlg	Ranking_Dlg = UIFormManager.Instance.FindUIForm<Ranking_TotalDlg> ("Ranking_Total");

		if (Ranking_Dlg != null && Ranking_Dlg.Visible == true)
			Ranking_Dlg.Close ();
		
		Lobby.LOBBY.SetLobbyState (Lobby.eLobbyState.OpenCastle);
		Lobby.LOBBY.OpenDlgForCam (0.7f);
	}

	/// <summary>
	/// Follows the same flow as OnClick_RealmStart but ends in the OpenStrategy lobby state.
	/// </summary>
	private void OnClick_StrategyStart()
	{
		// 공략서랭킹 시작
		NDebug.Log("OnClick_StrategyStart");

		if (Lobby. LOBBY.IsNowCameraMove () == true)
		{
			NDebug.LogError ("Is Already CameraMove");
			return;
		}

		Close();

		Ranking_TotalDlg	Ranking_Dlg = UIFormManager.Instance.FindUIForm<Ranking_TotalDlg> ("Ranking_Total");

		if (Ranking_Dlg != null && Ranking_Dlg.Visible == true)
			Ranking_Dlg.Close ();
		
		Lobby.LOBBY.SetLobbyState (Lobby.eLobbyState.OpenStrategy);
		Lobby.LOBBY.OpenDlgForCam (0.7f);
	}
}
