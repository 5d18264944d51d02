/*
 * Builds and runs the dialog for creating a PvP room: it binds the panel controls, fills a
 * scrollable map list from the PvP map table, and sends a create-room request to the server.
 * BindUIControls fills the list by cloning the grid's first child once per map of types 1 and 3
 * and filing each entry under its type in dic_MapSelectList. Open and the two tab handlers call
 * Active_Category, which shows one type's maps and selects the first visible one. Both the tooltip
 * and the send step read m_CurrMapinfo_UI.Curr_Select_MapKind and Curr_State. Closing asks for
 * page 1 of the room list and opens the free room list form.
 */
using UnityEngine;

using System.Collections.Generic;

using static GameDef;

using ValtaNix;

using BaseTable;

using PROTOCOL.GAME;

using PROTOCOL;

using PROTOCOL.GAME.ID;

public partial class PVP_MakeRoomDlg : UIForm
{
	public PVP_MakeRoomDlg()
	{
	}

	public static string UI_NAME = "PVP_MakeRoom2";
	private UIButtonEx Btn_MakeRoom;
	private UIButtonEx Btn_Close;
	private UIGrid Grid_MapList;
	private UIScrollView ScrollView_MapList;
	/// <summary>
	/// Created in BindUIControls before any binding writes into its fields by ref, so it must not
	/// be replaced afterwards.
	/// </summary>
	private PVP_MakeRoomDlg.CurrMapInfo_UI m_CurrMapinfo_UI;
	/// <summary>
	/// Lets the first Active_Category after Open skip resetting the scroll position. Later tab
	/// switches do reset it.
	/// </summary>
	private bool IsFirstOpen;
	private UIButtonEx Btn_Limit_Open;
	/// <summary>
	/// Map entries grouped by table map type and filled by Set_DicMapList in grid child order.
	/// Active_Category walks every group on each tab switch.
	/// </summary>
	private Dictionary<GameDef.E_PVP_MAPTYPE, List<PVP_MakeRoomDlg.MapSelectList>> dic_MapSelectList = new Dictionary<GameDef.E_PVP_MAPTYPE, List<PVP_MakeRoomDlg.MapSelectList>>();
	/// <summary>
	/// Holds exactly two keys, adventure and PvP, so indexing with any other map type throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<GameDef.E_PVP_MAPTYPE, PVP_MakeRoomDlg.UICategoryInfo> dic_MapCategory = new Dictionary<GameDef.E_PVP_MAPTYPE, PVP_MakeRoomDlg.UICategoryInfo>();

	public override void BindUIControls()
	{
		// Both category entries must exist before the ref bindings below write into their fields.
		this.dic_MapCategory.Add(GameDef.E_PVP_MAPTYPE.MAPTYPE_ADVERTURE, new PVP_MakeRoomDlg.UICategoryInfo());
		this.dic_MapCategory.Add(GameDef.E_PVP_MAPTYPE.MAPTYPE_PVP, new PVP_MakeRoomDlg.UICategoryInfo());
		this.m_CurrMapinfo_UI = new PVP_MakeRoomDlg.CurrMapInfo_UI();
		Transform child = NkUtil.GetChildNoRecursive(this.UIObject.transform, "SelectedMap");
		UIForm.BindControl<UISprite>(child, ref this.m_CurrMapinfo_UI.Sprite_Minimap, "Sprite_MiniMap", 0);
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(child, "RoomName");
		UIForm.BindControl<UIButtonEx>(childNoRecursive, ref this.m_CurrMapinfo_UI.Btn_ChangeRoomName, "Btn_ChangeRoomName", 0);
		UIForm.BindControl<UILabel>(childNoRecursive, ref this.m_CurrMapinfo_UI.Label_RoomName, "Label_RoomName", 0);
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(child, "RoomPassword");
		UIForm.BindControl<UIButtonEx>(childNoRecursive2, ref this.m_CurrMapinfo_UI.Btn_ChangeRoomPassword, "Btn_ChangeRoomPassword", 0);
		UIForm.BindControl<CustomUIInput>(childNoRecursive2, ref this.m_CurrMapinfo_UI.Input_PW, "Input", 0);
		UIForm.BindControl<UILabel>(childNoRecursive2, ref this.m_CurrMapinfo_UI.Label_RoomPassword, "Label_RoomPassword", 0);
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(child, "Info");
		UIForm.BindControl<UILabel>(childNoRecursive3, ref this.m_CurrMapinfo_UI.Label_MapName, "Label_MapName", 0);
		UIForm.BindControl<UILabel>(childNoRecursive3, ref this.m_CurrMapinfo_UI.Label_MapSizeNum, "Label_MapSizeNum", 0);
		Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		UIForm.BindControl<UIButtonEx>(childNoRecursive4, ref this.Btn_Close, "Button_Close", 0);
		Transform childNoRecursive5 = NkUtil.GetChildNoRecursive(childNoRecursive4, "Tab");
		// Each tab's button and toggle come from the same object: "Checkbox_Normal" for the
		// adventure type and "Checkbox_Raid" for the PvP type.
		UIForm.BindControl<UIButtonEx>(childNoRecursive5, ref this.dic_MapCategory[GameDef.E_PVP_MAPTYPE.MAPTYPE_ADVERTURE].Btn_GuildBattle, "Checkbox_Normal", 0);
		UIForm.BindControl<UIButtonEx>(childNoRecursive5, ref this.dic_MapCategory[GameDef.E_PVP_MAPTYPE.MAPTYPE_PVP].Btn_GuildBattle, "Checkbox_Raid", 0);
		UIForm.BindControl<UIButtonEx>(childNoRecursive5, ref this.Btn_Limit_Open, "Checkbox_NormalGuide", 0);
		this.dic_MapCategory[GameDef.E_PVP_MAPTYPE.MAPTYPE_ADVERTURE].Btn_GuildBattle.gameObject.SetActive(true);
		// The limit tab starts hidden, although OnClickLimit is still bound to it in BindUIEvents.
		this.Btn_Limit_Open.gameObject.SetActive(false);
		UIForm.BindControl<UIToggle>(childNoRecursive5, ref this.dic_MapCategory[GameDef.E_PVP_MAPTYPE.MAPTYPE_ADVERTURE].Toggle_GuildBattle, "Checkbox_Normal", 0);
		UIForm.BindControl<UIToggle>(childNoRecursive5, ref this.dic_MapCategory[GameDef.E_PVP_MAPTYPE.MAPTYPE_PVP].Toggle_GuildBattle, "Checkbox_Raid", 0);
		Transform childNoRecursive6 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "DragPanel");
		// The scroll view is found by name under the root, while the grid is looked up inside the
		// "DragPanel" child.
		UIForm.BindControl<UIScrollView>(this.UIObject.transform, ref this.ScrollView_MapList, "DragPanel", 0);
		UIForm.BindControl<UIGrid>(childNoRecursive6, ref this.Grid_MapList, "Grid_MapList", 0);
		UIForm.BindControl<UIButtonEx>(this.UIObject.transform, ref this.Btn_MakeRoom, "Btn_MakeRoom", 0);
		// The rename and password buttons stay hidden, and their handlers only write logs.
		this.m_CurrMapinfo_UI.Btn_ChangeRoomName.gameObject.SetActive(false);
		this.m_CurrMapinfo_UI.Btn_ChangeRoomPassword.gameObject.SetActive(false);
		// Order matters: Set_Control_MapList writes into Label_RoomName and walks Grid_MapList,
		// both bound above.
		this.Set_Control_MapToolTip(child);
		this.Set_Control_MapList();
	}

	/// <summary>
	/// Relies on BindUIControls having bound every control first, including the tooltip buttons set
	/// up by Set_Control_MapToolTip.
	/// </summary>
	public override void BindUIEvents()
	{
		UIForm.BindEvent(this.m_CurrMapinfo_UI.Btn_ChangeRoomPassword, new EventDelegate.Callback(this.OnClickChangeRoomPW));
		UIForm.BindEvent(this.m_CurrMapinfo_UI.Btn_ChangeRoomName, new EventDelegate.Callback(this.OnClickChangeRoomName));
		UIForm.BindEvent(this.m_CurrMapinfo_UI.Btn_MapToolTip, new EventDelegate.Callback(this.OnClick_Open_MapToolTip));
		UIForm.BindEvent(this.m_CurrMapinfo_UI.Btn_Close_MapToolTip, new EventDelegate.Callback(this.OnClick_Close_MapToolTip));
		UIForm.BindEvent(this.dic_MapCategory[GameDef.E_PVP_MAPTYPE.MAPTYPE_ADVERTURE].Btn_GuildBattle, new EventDelegate.Callback(this.OnClick_Normal));
		UIForm.BindEvent(this.dic_MapCategory[GameDef.E_PVP_MAPTYPE.MAPTYPE_PVP].Btn_GuildBattle, new EventDelegate.Callback(this.OnClick_Raid));
		UIForm.BindEvent(this.Btn_Limit_Open, new EventDelegate.Callback(this.OnClickLimit));
		UIForm.BindEvent(this.Btn_MakeRoom, new EventDelegate.Callback(this.OnClickMakeRoom));
		UIForm.BindEvent(this.Btn_Close, new EventDelegate.Callback(this.Close));
	}

	/// <summary>
	/// Binds the map tooltip under the selected-map panel and hides it. It also binds the button
	/// that opens the tooltip, forcing that button active.
	/// </summary>
	private void Set_Control_MapToolTip(Transform Trans_Parent)
	{
		this.m_CurrMapinfo_UI.Trans_MapToolTip = NkUtil.GetChildNoRecursive(Trans_Parent, "MapTooltip");
		this.m_CurrMapinfo_UI.Trans_MapToolTip.gameObject.SetActive(false);
		UIForm.BindControl<UIButtonEx>(this.m_CurrMapinfo_UI.Trans_MapToolTip, ref this.m_CurrMapinfo_UI.Btn_Close_MapToolTip, "Btn_CloseMapTooltip", 0);
		UIForm.BindControl<UILabel>(this.m_CurrMapinfo_UI.Trans_MapToolTip, ref this.m_CurrMapinfo_UI.Label_MapTitle, "Label_MapTitle", 0);
		UIForm.BindControl<UILabel>(this.m_CurrMapinfo_UI.Trans_MapToolTip, ref this.m_CurrMapinfo_UI.Label_Condition_Detail, "Label_VictoryConditionTitle", 0);
		UIForm.BindControl<UILabel>(this.m_CurrMapinfo_UI.Trans_MapToolTip, ref this.m_CurrMapinfo_UI.Label_Explain_Detail, "Label_Explain", 0);
		// Three slots, matching the three reward rows the tooltip fills and the three stars on
		// each list entry.
		this.m_CurrMapinfo_UI.Label_Achieve = new UILabel[3];
		int i = 0;
		while (i < 3)
		{
			string tag = string.Format("Label_Achievement{0}", i + 1);
			UIForm.BindControl<UILabel>(this.m_CurrMapinfo_UI.Trans_MapToolTip, ref this.m_CurrMapinfo_UI.Label_Achieve[i], tag, 0);
			i++;
		}
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(Trans_Parent, "Btn_MapTooltip");
		childNoRecursive.gameObject.SetActive(true);
		UIForm.BindControl<UIButtonEx>(childNoRecursive, ref this.m_CurrMapinfo_UI.Btn_MapToolTip, "Btn_MapTooltip", 0);
	}

	/// <summary>
	/// Sets the default room name, grows the grid to one child per map, then binds each child to
	/// the table row at its position plus one. Example: with 4 maps of type 1 and 2 of type 3, the
	/// template plus 6 clones gives 7 children, read as table indices 1 to 7.
	/// </summary>
	private void Set_Control_MapList()
	{
		string text = NTextManager.Instance.GetText("PvP", 605);
		string replace = string.Empty;
		// Fills replace from the PvP text template, substituting "param" with the player's
		// character name.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref replace, new object[]
		{
			text,
			"param",
			NrTSingleton<CUser>.Instance.CharName
		});
		this.m_CurrMapinfo_UI.Label_RoomName.text = replace;
		Transform transform = this.Grid_MapList.transform;
		// Cloning needs a template child. With an empty grid the loop below runs zero times and no
		// entries are built.
		if (this.Grid_MapList.transform.childCount != 0)
		{
			Transform child = transform.GetChild(0);
			this.Copy_Grid_GameObject(child);
		}
		// Running counters indexed by map type. Only slots 1 and 3 are used, for the name
		// suffixes.
		int[] array = new int[4];
		for (int i = 0; i < this.Grid_MapList.transform.childCount; i++)
		{
			Transform child2 = transform.GetChild(i);
			if (!(null == child2))
			{
				// Table rows are addressed by child position plus one, so child 0 reads index 1.
				NrPvpMapInfo fromIndex = NrTSingleton<TablePvpMapInfo>.Instance.GetFromIndex(i + 1);
				if (fromIndex == null)
				{
					child2.gameObject.SetActive(false);
				}
				else if (fromIndex.maptype == 2)
				{
					child2.gameObject.SetActive(false);
				}
				else
				{
					PVP_MakeRoomDlg.MapSelectList mapSelectList = new PVP_MakeRoomDlg.MapSelectList();
					if (fromIndex.maptype == 1)
					{
						// Adds a per-type counter padded to three digits. Example: the second type
						// 1 map under "Item" becomes "Item_n002"; type 3 uses "_c".
						child2.gameObject.name = string.Format("{0}_n{1:D3}", child2.gameObject.name, ++array[1]);
					}
					else if (fromIndex.maptype == 3)
					{
						child2.gameObject.name = string.Format("{0}_c{1:D3}", child2.gameObject.name, ++array[3]);
					}
					mapSelectList.Trans_Root = child2;
					UIForm.BindControl<UISprite>(mapSelectList.Trans_Root, ref mapSelectList.Sprite_Map, "Sprite_Map", 0);
					UIForm.BindControl<UILabel>(mapSelectList.Trans_Root, ref mapSelectList.Label_Name, "Label_Name", 0);
					mapSelectList.Btn_MapSelectList = mapSelectList.Trans_Root.gameObject.GetComponent<UIButtonEx>();
					mapSelectList.Toggle_MapSelectList = mapSelectList.Trans_Root.gameObject.GetComponent<UIToggle>();
					mapSelectList.Trans_NewMap = NkUtil.GetChildNoRecursive(mapSelectList.Trans_Root, "Sprite_New");
					mapSelectList.Trans_Achieve = NkUtil.GetChildNoRecursive(mapSelectList.Trans_Root, "AchievementInfo");
					mapSelectList.Trans_Achieve.gameObject.SetActive(true);
					mapSelectList.Trans_Achieve_Star = new Transform[3];
					for (int j = 0; j < 3; j++)
					{
						string n = string.Format("Sprite_Star{0}", j + 1);
						Transform childNoRecursive = NkUtil.GetChildNoRecursive(mapSelectList.Trans_Achieve, n);
						mapSelectList.Trans_Achieve_Star[j] = childNoRecursive;
					}
					UIForm.BindEvent(mapSelectList.Btn_MapSelectList, new EventDelegate.Callback(this.OnClickSelectList));
					// The table index stored here is read back by OnClickSelectList and
					// Active_First to look the row up again.
					mapSelectList.Btn_MapSelectList.data = fromIndex.index;
					mapSelectList.Label_Name.text = NTextManager.Instance.GetText(fromIndex.title_type, fromIndex.title_idx);
					mapSelectList.Sprite_Map.spriteName = string.Format("{0}", fromIndex.image);
					mapSelectList.MapKind = fromIndex.mapkind;
					mapSelectList.OpenTutorialKind = fromIndex.open_tutorial_kind;
					mapSelectList.CloseTutorialKind = fromIndex.close_tutorial_kind;
					// The table's numeric map type is cast straight to the enum and used as the
					// grouping key.
					this.Set_DicMapList((GameDef.E_PVP_MAPTYPE)fromIndex.maptype, mapSelectList);
				}
			}
		}
	}

	public override void Open()
	{
		base.Open();
		// Managers compare their view data before Active_Category reads Is_Complete_View for the
		// "new" badges.
		NrTSingleton<UsemapAchieveManager>.Instance.Compare_View_Complete();
		NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Compare_View_Complete();
		// Must be set before Active_Category so its first pass skips ResetPosition.
		this.IsFirstOpen = true;
		this.Active_Category(GameDef.E_PVP_MAPTYPE.MAPTYPE_PVP);
	}

	/// <summary>
	/// Loads the achievement view data that Open later compares and Active_Category reads.
	/// </summary>
	public override void Init()
	{
		NrTSingleton<UsemapAchieveManager>.Instance.Set_UsemapView_Data();
		NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Set_MapView_Data();
	}

	/// <summary>
	/// Shows only entries of the given type that pass the tutorial gates, refreshes their "new"
	/// badge and stars, resets every toggle, and selects the first visible entry. It then
	/// repositions the grid, checks the tab, records the category and hides the tooltip.
	/// </summary>
	private void Active_Category(GameDef.E_PVP_MAPTYPE type)
	{
		bool flag = false;
		foreach (KeyValuePair<GameDef.E_PVP_MAPTYPE, List<PVP_MakeRoomDlg.MapSelectList>> current in this.dic_MapSelectList)
		{
			foreach (PVP_MakeRoomDlg.MapSelectList current2 in current.Value)
			{
				// flag2 tracks whether this entry ends up visible, and the checks below can clear
				// it.
				bool flag2 = (current.Key != type) ? false : true;
				current2.Trans_Root.gameObject.SetActive(flag2);
				// Picks the achievement source: usemap data for the PvP type, normal map data for
				// every other type.
				bool flag3 = (current.Key != GameDef.E_PVP_MAPTYPE.MAPTYPE_PVP) ? false : true;
				if (NrTSingleton<LobbyTutorial>.Instance.IsHideRtsMap(current2.MapKind))
				{
					flag2 = false;
					current2.Trans_Root.gameObject.SetActive(false);
				}
				// Opening gate, applied only when the kind is positive and the status is above
				// -10000. Example: OpenTutorialKind 5 with TutoStatus 3 hides the entry until the
				// status reaches 5.
				if (current2.OpenTutorialKind > 0 && -10000L < NrTSingleton<LobbyTutorial>.Instance.TutoStatus && current2.OpenTutorialKind > NrTSingleton<LobbyTutorial>.Instance.TutoStatus)
				{
					flag2 = false;
					current2.Trans_Root.gameObject.SetActive(false);
				}
				// Closing gate. Example: CloseTutorialKind 4 hides the entry once TutoStatus is 4
				// or more.
				if (current2.CloseTutorialKind > 0 && -10000L < NrTSingleton<LobbyTutorial>.Instance.TutoStatus && current2.CloseTutorialKind <= NrTSingleton<LobbyTutorial>.Instance.TutoStatus)
				{
					flag2 = false;
					current2.Trans_Root.gameObject.SetActive(false);
				}
				if (flag3)
				{
					// Usemap data is keyed by the kind modulo 1000000. Example: 1000012 gives 12.
					int num = current2.MapKind % 1000000;
					bool isComplete = NrTSingleton<UsemapAchieveManager>.Instance.Is_Complete_View(num);
					current2.Trans_NewMap.gameObject.SetActive(!isComplete);
					int achieveCount = NrTSingleton<UsemapAchieveManager>.Instance.Get_AchieveCount(num);
					this.Active_AchieveStar(achieveCount, current2);
				}
				else
				{
					int mapKind = current2.MapKind;
					bool isComplete2 = NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Is_Complete_View(mapKind);
					current2.Trans_NewMap.gameObject.SetActive(!isComplete2);
					// Normal maps pass a fixed grade of 2, the same grade the tooltip uses for its
					// reward rows.
					int achieveCount2 = NrTSingleton<PVP_NormalMapAchieveManager>.Instance.Get_AchieveCount(mapKind, 2);
					this.Active_AchieveStar(achieveCount2, current2);
				}
				// Clears each toggle before Active_First checks one. In the reverse order, the
				// newly selected entry would be switched off again.
				current2.Init_Toggle();
				// Only the first visible entry is selected. If none is visible, the previous
				// selection stays in m_CurrMapinfo_UI.
				if (flag2 && !flag)
				{
					flag = true;
					this.Active_First(current2);
				}
			}
		}
		// Reposition after the active flags change, so hidden children leave no gaps.
		this.Grid_MapList.Reposition();
		if (!this.IsFirstOpen)
		{
			this.ScrollView_MapList.ResetPosition();
		}
		else
		{
			this.IsFirstOpen = false;
		}
		// Curr_State set here decides the tooltip branch and the battle type sent with the
		// request.
		this.dic_MapCategory[type].Toggle_GuildBattle.value = true;
		this.m_CurrMapinfo_UI.Curr_State = type;
		this.m_CurrMapinfo_UI.Trans_MapToolTip.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows star i only while i is below the count. Example: 2 shows stars 1 and 2 and hides 3; 0
	/// or less shows none; 3 or more shows all.
	/// </summary>
	private void Active_AchieveStar(int a_nAchieveCount, PVP_MakeRoomDlg.MapSelectList a_MapSelectList)
	{
		for (int i = 0; i < 3; i++)
		{
			bool active = (i >= a_nAchieveCount) ? false : true;
			a_MapSelectList.Trans_Achieve_Star[i].gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Counts which of usemap achievements 0 to 2 are complete, giving 0 to 3.
	/// </summary>
	private int Get_AchieveCount(int UsemapKind)
	{
		int num = 0;
		for (int i = 0; i < 3; i++)
		{
			bool flag = NrTSingleton<UsemapAchieveManager>.Instance.Is_Complete_Achieve(UsemapKind, i);
			if (flag)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Checks the entry's toggle and copies its minimap, kind, name and size into the selected-map
	/// panel. If the table row is missing, it logs an error and changes nothing.
	/// </summary>
	private void Active_First(PVP_MakeRoomDlg.MapSelectList a_MapSelectList)
	{
		NrPvpMapInfo fromIndex = NrTSingleton<TablePvpMapInfo>.Instance.GetFromIndex((int)a_MapSelectList.Btn_MapSelectList.data);
		if (fromIndex == null)
		{
			NDebug.LogError("ndt is null", new object[0]);
			return;
		}
		a_MapSelectList.Toggle_MapSelectList.value = true;
		this.m_CurrMapinfo_UI.Sprite_Minimap.spriteName = string.Format("{0}", fromIndex.image);
		this.m_CurrMapinfo_UI.Curr_Select_MapKind = fromIndex.mapkind;
		this.m_CurrMapinfo_UI.Label_MapName.text = a_MapSelectList.Label_Name.text;
		this.m_CurrMapinfo_UI.Label_MapSizeNum.text = NTextManager.Instance.GetText(fromIndex.size_type, fromIndex.size_idx);
	}

	/// <summary>
	/// Returns early when this tab's toggle already reads true, so the list is not rebuilt for the
	/// active tab.
	/// </summary>
	private void OnClick_Normal()
	{
		if (this.dic_MapCategory[GameDef.E_PVP_MAPTYPE.MAPTYPE_ADVERTURE].Toggle_GuildBattle.value)
		{
			NDebug.Log("중복클릭", new object[0]);
			return;
		}
		this.Active_Category(GameDef.E_PVP_MAPTYPE.MAPTYPE_ADVERTURE);
	}

	private void OnClick_Raid()
	{
		if (this.dic_MapCategory[GameDef.E_PVP_MAPTYPE.MAPTYPE_PVP].Toggle_GuildBattle.value)
		{
			NDebug.Log("중복클릭", new object[0]);
			return;
		}
		this.Active_Category(GameDef.E_PVP_MAPTYPE.MAPTYPE_PVP);
	}

	private void Set_DicMapList(GameDef.E_PVP_MAPTYPE a_eMaptype, PVP_MakeRoomDlg.MapSelectList l_MapSelectList)
	{
		if (this.dic_MapSelectList.ContainsKey(a_eMaptype))
		{
			this.dic_MapSelectList[a_eMaptype].Add(l_MapSelectList);
		}
		else
		{
			List<PVP_MakeRoomDlg.MapSelectList> list = new List<PVP_MakeRoomDlg.MapSelectList>();
			list.Add(l_MapSelectList);
			this.dic_MapSelectList.Add(a_eMaptype, list);
		}
	}

	/// <summary>
	/// Instantiates one copy of the template per map of types 1 and 3, under the same parent and
	/// scale and with the template's name. The template itself stays, so the grid ends with that
	/// total plus one.
	/// </summary>
	private void Copy_Grid_GameObject(Transform TransChild)
	{
		int mapDataCnt = NrTSingleton<TablePvpMapInfo>.Instance.GetMapDataCnt(1);
		int mapDataCnt2 = NrTSingleton<TablePvpMapInfo>.Instance.GetMapDataCnt(3);
		int num = mapDataCnt + mapDataCnt2;
		for (int i = 0; i < num; i++)
		{
			GameObject gameObject = Object.Instantiate(TransChild.gameObject) as GameObject;
			gameObject.transform.parent = TransChild.parent;
			gameObject.transform.localScale = TransChild.localScale;
			gameObject.name = TransChild.name;
		}
	}

	/// <summary>
	/// The PvP category reads the usemap control table, keyed by the kind modulo 1000000. Other
	/// categories read the map table and the battle reward table.
	/// </summary>
	private void OnClick_Open_MapToolTip()
	{
		if (this.m_CurrMapinfo_UI.Curr_State == GameDef.E_PVP_MAPTYPE.MAPTYPE_PVP)
		{
			int tableIndex = this.m_CurrMapinfo_UI.Curr_Select_MapKind % 1000000;
			NrTableUsemapControl nrTableUsemapControl = NrTSingleton<TableUsemapControl>.Instance.Get(tableIndex);
			if (nrTableUsemapControl == null)
			{
				NDebug.LogError("ndt is null", new object[0]);
				return;
			}
			this.m_CurrMapinfo_UI.Trans_MapToolTip.gameObject.SetActive(true);
			this.m_CurrMapinfo_UI.Label_MapTitle.text = NTextManager.Instance.GetText("UseMap", nrTableUsemapControl.title_lang_id);
			this.m_CurrMapinfo_UI.Label_Condition_Detail.text = NTextManager.Instance.GetText("UseMap", nrTableUsemapControl.victory_lang_id);
			this.m_CurrMapinfo_UI.Label_Explain_Detail.text = NTextManager.Instance.GetText("UseMap", nrTableUsemapControl.comment_lang_id);
			for (int i = 0; i < 3; i++)
			{
				string arg = string.Empty;
				string text = string.Empty;
				// reward_Lang_ID and reward_Value are read at indices 0 to 2, one pair per
				// achievement label.
				arg = NTextManager.Instance.GetText("UseMap", nrTableUsemapControl.reward_Lang_ID[i]);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
				{
					arg,
					"param",
					nrTableUsemapControl.reward_Value[i]
				});
				this.m_CurrMapinfo_UI.Label_Achieve[i].text = text;
			}
		}
		else
		{
			int currMapKind = this.m_CurrMapinfo_UI.Curr_Select_MapKind;
			int generalGrade = 2;
			// The tooltip is shown before the lookup, so it stays visible if the row is missing.
			this.m_CurrMapinfo_UI.Trans_MapToolTip.gameObject.SetActive(true);
			NrPvpMapInfo nrPvpMapInfo = NrTSingleton<TablePvpMapInfo>.Instance.Get(currMapKind);
			if (nrPvpMapInfo == null)
			{
				NDebug.LogError("ndt is null", new object[0]);
				return;
			}
			this.m_CurrMapinfo_UI.Label_MapTitle.text = NTextManager.Instance.GetText(nrPvpMapInfo.title_type, nrPvpMapInfo.title_idx);
			this.m_CurrMapinfo_UI.Label_Condition_Detail.text = NTextManager.Instance.GetText("pvp", 213);
			this.m_CurrMapinfo_UI.Label_Explain_Detail.text = NTextManager.Instance.GetText(nrPvpMapInfo.explain_type, nrPvpMapInfo.explain_idx);
			for (int j = 0; j < 3; j++)
			{
				// A missing reward row is logged, and that label keeps whatever text it held
				// before.
				NrTablePvpBattleReward nrTablePvpBattleReward = NrTSingleton<TablePvpBattleReward>.Instance.Get(currMapKind, j, generalGrade);
				if (nrTablePvpBattleReward == null)
				{
					NDebug.LogError("ndt is null", new object[0]);
				}
				else
				{
					string arg2 = string.Empty;
					string text2 = string.Empty;
					arg2 = NTextManager.Instance.GetText(nrTablePvpBattleReward.reward_lang_type, nrTablePvpBattleReward.reward_lang_id);
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text2, new object[]
					{
						arg2,
						"param",
						nrTablePvpBattleReward.reward_value
					});
					this.m_CurrMapinfo_UI.Label_Achieve[j].text = text2;
				}
			}
		}
	}

	private void OnClick_Close_MapToolTip()
	{
		this.m_CurrMapinfo_UI.Trans_MapToolTip.gameObject.SetActive(false);
	}

	/// <summary>
	/// UIButton.current is the button that fired this callback, and its data holds the table index
	/// set in Set_Control_MapList.
	/// </summary>
	private void OnClickSelectList()
	{
		this.Select_List((int)((UIButtonEx)UIButton.current).data);
	}

	/// <summary>
	/// Updates the selected-map panel and hides the tooltip for the new map. An unknown index
	/// changes nothing.
	/// </summary>
	private void Select_List(int index)
	{
		NrPvpMapInfo fromIndex = NrTSingleton<TablePvpMapInfo>.Instance.GetFromIndex(index);
		if (fromIndex != null)
		{
			this.m_CurrMapinfo_UI.Label_MapName.text = NTextManager.Instance.GetText(fromIndex.title_type, fromIndex.title_idx);
			this.m_CurrMapinfo_UI.Label_MapSizeNum.text = NTextManager.Instance.GetText(fromIndex.size_type, fromIndex.size_idx);
			this.m_CurrMapinfo_UI.Curr_Select_MapKind = fromIndex.mapkind;
			this.m_CurrMapinfo_UI.Sprite_Minimap.spriteName = string.Format("{0}", fromIndex.image);
			this.m_CurrMapinfo_UI.Trans_MapToolTip.gameObject.SetActive(false);
		}
	}

	private void OnClickLimit()
	{
		string text = NTextManager.Instance.GetText("PvP", 259);
		GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.RETURN_MAINLOBBY_MSG, 0L);
	}

	private void OnClickMakeRoom()
	{
		// The request reads Input_PW.value, so it is sent before the field is cleared below.
		this._Send_GS_PVP_CREATEROOM_REQ();
		this.m_CurrMapinfo_UI.Input_PW.value = string.Empty;
		this.m_CurrMapinfo_UI.Label_RoomPassword.text = string.Empty;
		AudioManager.Instance.PlayUI(this.UIObject.gameObject, "ETC/UI_SFX_LONGBATTLE_ROOM_MAKE", AudioManager.ePlayType.OVERLAP);
	}

	private void _Send_GS_PVP_CREATEROOM_REQ()
	{
		// Any result of 0 or less falls back to general kind 1021.
		int num = GlobalFunc.Get_PVP_SelectGeneralKind();
		if (num <= 0)
		{
			num = 1021;
		}
		// The log shows "****" in place of a non-empty password, and an empty string otherwise.
		NDebug.Log("Label_RoomPassword.text = " + (string.IsNullOrEmpty(this.m_CurrMapinfo_UI.Input_PW.value) ? string.Empty : "****"), new object[0]);
		NrPvPMakeUnitInfo nrPvPMakeUnitInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(num, eBattleType.PVP);
		NrPvpMapInfo nrPvpMapInfo = NrTSingleton<TablePvpMapInfo>.Instance.Get(this.m_CurrMapinfo_UI.Curr_Select_MapKind);
		GS_PVP_CREATEROOM_REQ gS_PVP_CREATEROOM_REQ = new GS_PVP_CREATEROOM_REQ();
		gS_PVP_CREATEROOM_REQ.i64ChiefUID = NrTSingleton<CUser>.Instance.UID;
		// User type is 2 in observe mode and 1 otherwise.
		gS_PVP_CREATEROOM_REQ.byUserType = ((!NrTSingleton<CUser>.Instance.IsObserveMode) ? ((byte)1) : ((byte)2));
		// Battle type is 4 for the PvP category and 2 for every other category.
		gS_PVP_CREATEROOM_REQ.byBattleType = ((this.m_CurrMapinfo_UI.Curr_State != GameDef.E_PVP_MAPTYPE.MAPTYPE_PVP) ? ((byte)2) : ((byte)4));
		gS_PVP_CREATEROOM_REQ.byPlayerCountType = 0;
		gS_PVP_CREATEROOM_REQ.byRoomType = 1;
		gS_PVP_CREATEROOM_REQ.i32SelectGroundKind = this.m_CurrMapinfo_UI.Curr_Select_MapKind;
		gS_PVP_CREATEROOM_REQ.i32MaxRoomUser = (int)nrPvpMapInfo.maxroomuser;
		gS_PVP_CREATEROOM_REQ.i32SelectGeneral = num;
		gS_PVP_CREATEROOM_REQ.bySelectGeneral_Nation = (byte)nrPvPMakeUnitInfo.nation;
		gS_PVP_CREATEROOM_REQ.byIsTutorial = (byte)nrPvpMapInfo.is_tutorial;
		// Copies the typed password into the packet's Password field.
		TKString.StringChar(this.m_CurrMapinfo_UI.Input_PW.value, ref gS_PVP_CREATEROOM_REQ.Password);
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_CREATEROOM_REQ, gS_PVP_CREATEROOM_REQ);
	}

	private void OnClickChangeRoomPW()
	{
		Debug.Log("OnClickChangeRoomPW");
		NDebug.Log("Label_RoomPassword.text = " + (string.IsNullOrEmpty(this.m_CurrMapinfo_UI.Label_RoomPassword.text) ? string.Empty : "****"), new object[0]);
	}

	private void OnClickChangeRoomName()
	{
		Debug.Log("OnClickChangeRoomName");
	}

	/// <summary>
	/// Closing requests page 1 of the room list, shows all forms again and opens the free room list
	/// form.
	/// </summary>
	public override void Close()
	{
		base.Close();
		GS_PVP_ROOMLIST_REQ gS_PVP_ROOMLIST_REQ = new GS_PVP_ROOMLIST_REQ();
		gS_PVP_ROOMLIST_REQ.i32CurPage = 1;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_ROOMLIST_REQ, gS_PVP_ROOMLIST_REQ);
		UIFormManager.Instance.ShowUIAllForm();
		UIFormManager.Instance.OpenUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2", TsLoadRequest.LoadType.None, "UI Root (2D)");
		// For master level 97 only, observe mode is switched off on close.
		if (NrTSingleton<CUser>.Instance.MasterLevel == 97)
		{
			NrTSingleton<CUser>.Instance.IsObserveMode = false;
		}
	}
}
