using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class HeroShopMoreTests
{
	/// <summary>The market's order sheet: bombs (320) of two herbs (310) each, and nine empty entries.</summary>
	internal static GS_ITEM_ORDER_SHEET_GET_NFY BombSheet()
	{
		GS_ITEM_ORDER_SHEET_GET_NFY sheet = new GS_ITEM_ORDER_SHEET_GET_NFY { cash = 100, ProductionStartTime = PublicMethod.GetServerCurTime() };
		for (int i = 0; i < sheet.order_sheet.Length; ++i)
			sheet.order_sheet[i] = new ItemRecipe();
		sheet.order_sheet[0].item_kind = 320;
		sheet.order_sheet[0].item_level = 1;
		sheet.order_sheet[0].recipe_kind[0] = 310;
		sheet.order_sheet[0].recipe_num[0] = 2;
		return sheet;
	}

	[Fact]
	public void TheMarketMakesABombOfTheSheetFromHerbsAndBuysOneForRice()
	{
		// A market (kind 48) in the territory; the server sends three herbs and the order sheet.
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(
			new[] { new BUILD_INFO { i32BuildKind = 48, i64IDX = 110, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 } },
			GameHarness.Packet(ePACKET_ID.GS_USERITEM_NFY, new GS_USERITEM_NFY { num = 1 }, new ITEM_INFO { ItemKind = 310, ItemLevel = 1, ItemNum = 3 }),
			GameHarness.Packet(ePACKET_ID.GS_ITEM_ORDER_SHEET_GET_NFY, BombSheet()));

		// The market's panel and its trade button.
		CTerritoryBuilding market = (CTerritoryBuilding)TerritoryJobsTests.Territory("GetBuilding", 110L);
		market.buildingObj.baseGO.SendMessage("OnClick");
		SelectBuildingDlg panel = UIFormManager.Instance.GetUIForm<SelectBuildingDlg>();
		panel.UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_Market/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		MarketDlg dlg = UIFormManager.Instance.FindUIForm<MarketDlg>(MarketDlg.PREFNAME);
		Assert.True(dlg.Visible);
		Transform good = dlg.UIObject.transform.Find("RandomMarket/Grid_Goods").GetChild(0);
		Assert.Equal("bomb", good.Find("Sprite_body").GetComponent<UISprite>().spriteName);

		// The bomb is picked: its two herbs of the three held; the start makes one.
		good.gameObject.SendMessage("OnClick");
		Transform herb = dlg.UIObject.transform.Find("RandomMarket/Grid_Ingredients").GetChild(0);
		Assert.Equal("3/2", herb.Find("Label_Quantity").GetComponent<UILabel>().text);
		dlg.UIObject.transform.Find("RandomMarket/Button_Start").gameObject.SendMessage("OnClick");
		GS_ITEM_MAKE_REQ make = server.Expect(ePACKET_ID.GS_ITEM_MAKE_REQ).GetPacket<GS_ITEM_MAKE_REQ>();
		Assert.Equal(new[] { 320, 1, 1 }, new[] { make.Make_ItemKind, make.Make_ItemLevel, make.Make_ItemGroupNum });
		GS_ITEM_MAKE_ACK made = new GS_ITEM_MAKE_ACK { MakeItemKind = 320, MakeItemLevel = 1, MakeItemNum = 1, Daily_Item_get_count = 1, Cash = 100 };
		made.ItemKind[0] = 310; made.ItemNum[0] = 1;
		server.Reply(() => NrTSingleton<Inventory>.Instance.GetItemNum(320, 1) == 1, GameHarness.Packet(ePACKET_ID.GS_ITEM_MAKE_ACK, made));
		Assert.Equal(1, NrTSingleton<Inventory>.Instance.GetItemNum(310, 1));

		// The rice price of the picked bomb (its row's 100), from the buy button; the server's
		// answer takes the rice.
		good.gameObject.SendMessage("OnClick");
		dlg.UIObject.transform.Find("RandomMarket/Button_BuyGold").gameObject.SendMessage("OnClick");
		GS_ITEM_BUY_REQ req = server.Expect(ePACKET_ID.GS_ITEM_BUY_REQ).GetPacket<GS_ITEM_BUY_REQ>();
		Assert.Equal(new[] { 320, 1, 0, 100, 1 }, new[] { req.ItemKind, req.ItemGroupNum, req.UseCash, req.UseGold, req.MarketLevel });
		server.Reply(() => NrTSingleton<Inventory>.Instance.GetItemNum(320, 1) == 2,
			GameHarness.Packet(ePACKET_ID.GS_ITEM_BUY_ACK, new GS_ITEM_BUY_ACK { ItemKind = 320, ItemLevel = 1, ItemNum = 2, Daily_Item_get_count = 2, Cash = 100, Gold = 4900 }));
		Assert.Equal(4900, (int)TerritoryJobsTests.Territory("GetRice"));
		Assert.Equal("2", dlg.UIObject.transform.Find("Inventory/Grid_Inventory").GetChild(0).Find("Quantity").GetComponent<UILabel>().text);
	}

	[Fact]
	public void AnOrderSheetPastItsTwoHoursShowsNoTimeLeft()
	{
		// The market's sheet started two hours and a minute and a half ago.
		GS_ITEM_ORDER_SHEET_GET_NFY sheet = BombSheet();
		sheet.ProductionStartTime -= 7200 + 90;
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(
			new[] { new BUILD_INFO { i32BuildKind = 48, i64IDX = 110, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 } },
			GameHarness.Packet(ePACKET_ID.GS_ITEM_ORDER_SHEET_GET_NFY, sheet));

		((CTerritoryBuilding)TerritoryJobsTests.Territory("GetBuilding", 110L)).buildingObj.baseGO.SendMessage("OnClick");
		UIFormManager.Instance.GetUIForm<SelectBuildingDlg>().UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_Market/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		MarketDlg dlg = UIFormManager.Instance.FindUIForm<MarketDlg>(MarketDlg.PREFNAME);
		Assert.Equal("0:00:00", dlg.UIObject.transform.Find("RandomMarket/Label_Time").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TheShopOffersAPackageTheServersListLacksAndHidesTheOneItHasAsBoughtOnce()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		if (GameObject.Find("UIEventCash") == null)
			new GameObject("UIEventCash").AddComponent<UIEventCash>();
		Transform lobby = UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME).UIObject.transform;
		System.Func<bool> offered = () =>
		{
			lobby.Find("BottomRight/Button_Market/Button_Market").gameObject.SendMessage("OnClick");
			PVP_BuildSelectDlg shop = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>(string.Empty);
			shop.UIObject.transform.Find("Bottom/Grid_CheckBox/Checkbox_Package").gameObject.SendMessage("OnClick");
			bool shown = shop.UIObject.transform.Find("Bottom/BuildSelectDragPanel/Button_Package/4001_BuyPackage_Win3").gameObject.activeSelf;
			shop.UIObject.transform.Find("TopRight/CloseButton").gameObject.SendMessage("OnClick");
			return shown;
		};

		// The server's list of the packages bought replaces the one held: none, then 4001 once only.
		server.Reply(() => NrTSingleton<StorePackageManager>.Instance.Get_PackageInfo(4001) == null,
			GameHarness.Packet(ePACKET_ID.GS_STORE_PACKAGE_LIST_GET_NFY, new GS_STORE_PACKAGE_LIST_GET_NFY { i32Count = 0 }));
		Assert.True(offered());
		server.Reply(() => NrTSingleton<StorePackageManager>.Instance.Get_PackageInfo(4001) != null,
			GameHarness.Packet(ePACKET_ID.GS_STORE_PACKAGE_LIST_GET_NFY, new GS_STORE_PACKAGE_LIST_GET_NFY { i32Count = 1 },
				new STORE_PACKAGE_INFO { i32PackageKind = 4001, i32BuyCount = 1, byIsUnique = 1 }));
		Assert.False(offered());
	}

	[Fact]
	public void TheTerritoryOpensTheServersSelectBoxesAndAPickTakesTheRewardTheServerDrew()
	{
		// With the territory's entry the server sends three boxes, free to pick: herbs and twice
		// general experience.
		SELECT_BOX_INFO[] sent = new SELECT_BOX_INFO[3];
		for (int i = 0; i < sent.Length; ++i)
		{
			sent[i] = new SELECT_BOX_INFO { i64BoxID = 501 + i, i32DestroyPercent = 50 };
			(i == 0 ? "ITEM" : "GENERALEXP").ToCharArray().CopyTo(sent[i].szBoxType, 0);
		}
		sent[0].i32ItemKind = 310;
		sent[0].i32ItemLevel = 1;
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO[0],
			GameHarness.Packet(ePACKET_ID.GS_SELECTBOX_GET_NFY, new GS_SELECTBOX_GET_NFY { i32Cnt = 3 }, sent));

		// Once the stage has loaded, the boxes open, show what they hold, turn face down and
		// gather (3.5 s).
		SelectBoxDlg boxes = null;
		GameHarness.RunFrames(400, () => (boxes = UIFormManager.Instance.FindUIForm<SelectBoxDlg>(SelectBoxDlg.FORM_NAME)) != null && boxes.Visible);
		Assert.Equal("herb", boxes.UIObject.transform.Find("Reward/RewardGrid/Contents_0/Sprite_bg/Reward/Sprite_Reward").GetComponent<UISprite>().spriteName);
		GameHarness.RunFrames(150, () => false);

		// The first box is picked; the server drew the second, experience, 300 points.
		boxes.UIObject.transform.Find("Reward/RewardGrid/Contents_0/backSprite_bg").gameObject.SendMessage("OnClick");
		GS_SELECTBOX_REWARD_SET_REQ pick = server.Expect(ePACKET_ID.GS_SELECTBOX_REWARD_SET_REQ).GetPacket<GS_SELECTBOX_REWARD_SET_REQ>();
		Assert.Equal(new[] { 0, 50 }, new[] { pick.i32ClientBoxIDX, pick.i32DestroyPercent });
		server.Reply(() => MonoBehaviourSingleTon<SelectBoxManager>.Instance.GetInfo(0).byIsGet == 1,
			GameHarness.Packet(ePACKET_ID.GS_SELECTBOX_REWARD_SET_ACK, new GS_SELECTBOX_REWARD_SET_ACK { i32ClientBoxIDX = 0, i64BoxID = 502, i32RewardValue = 300, i32Cash_Cur = 0, i32Cost_Cur = 10 }));
		// The picked place shows the drawn box and its 300; the other, herbs, now costs 10 gems.
		Transform first = boxes.UIObject.transform.Find("Reward/RewardGrid/Contents_0");
		Assert.Equal("Icon_Exp", first.Find("Sprite_bg/Reward/Sprite_Reward").GetComponent<UISprite>().spriteName);
		Assert.Equal("300", first.Find("Sprite_bg/Sprite_Complete/RewardNum/Label_RewardNum").GetComponent<UILabel>().text);
		Assert.Equal("10", boxes.UIObject.transform.Find("Reward/RewardGrid/Contents_1/ribbonlabel/GetbyJem/Label_JemNum").GetComponent<UILabel>().text);
	}

	[Fact]
	public void TwoSelectBoxesGatherAndTheFirstCanBePicked()
	{
		// Two boxes, fewer than the middle place of the five: they gather at the first.
		SELECT_BOX_INFO[] sent = new SELECT_BOX_INFO[2];
		for (int i = 0; i < sent.Length; ++i)
		{
			sent[i] = new SELECT_BOX_INFO { i64BoxID = 601 + i, i32DestroyPercent = 50 };
			"GENERALEXP".ToCharArray().CopyTo(sent[i].szBoxType, 0);
		}
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO[0],
			GameHarness.Packet(ePACKET_ID.GS_SELECTBOX_GET_NFY, new GS_SELECTBOX_GET_NFY { i32Cnt = 2 }, sent));
		SelectBoxDlg boxes = null;
		GameHarness.RunFrames(400, () => (boxes = UIFormManager.Instance.FindUIForm<SelectBoxDlg>(SelectBoxDlg.FORM_NAME)) != null && boxes.Visible);
		GameHarness.RunFrames(150, () => false);

		boxes.UIObject.transform.Find("Reward/RewardGrid/Contents_0/backSprite_bg").gameObject.SendMessage("OnClick");
		Assert.Equal(0, server.Expect(ePACKET_ID.GS_SELECTBOX_REWARD_SET_REQ).GetPacket<GS_SELECTBOX_REWARD_SET_REQ>().i32ClientBoxIDX);

		// After the pick the player may leave: the server is asked to delete the boxes, and once it
		// has, none are left to show at the next login.
		Transform exit = boxes.UIObject.transform.Find("Button_Exit");
		server.Reply(() => exit.gameObject.activeSelf,
			GameHarness.Packet(ePACKET_ID.GS_SELECTBOX_REWARD_SET_ACK, new GS_SELECTBOX_REWARD_SET_ACK { i32ClientBoxIDX = 0, i64BoxID = 601, i32RewardValue = 300, i32Cost_Cur = 10 }));
		exit.gameObject.SendMessage("OnClick");
		Assert.False(boxes.Visible);
		server.Expect(ePACKET_ID.GS_SELECTBOX_LIST_DEL_REQ);
		server.Reply(() => MonoBehaviourSingleTon<SelectBoxManager>.Instance.GetBoxList().Count == 0,
			GameHarness.Packet(ePACKET_ID.GS_SELECTBOX_LIST_DEL_ACK, new GS_SELECTBOX_LIST_DEL_ACK { i32Result = 0 }));
		Assert.Empty(MonoBehaviourSingleTon<SelectBoxManager>.Instance.GetBoxList());
	}

	[Fact]
	public void TheTerritorysLobbyButtonAsksForThePvPReinforcementsAndTheServersLevelsAreKept()
	{
		// A login with no quest done.
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new string[0], 0, 5000, new BUILD_INFO[0]);
		MainDlg hud = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		GameHarness.RunFrames(300, () => UIFormManager.Instance.FindUIForm<LoadingDlg>("LoadingNew") == null);

		// Below palace level 4, before the PvP quest, the move to the lobby is asked first.
		hud.UIObject.transform.Find("02.TopRight/Button_GotoLobby").gameObject.SendMessage("OnClick");
		GameHarness.RunFrames(30, () => UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1") != null);
		NkUtil.GetChild(UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1").transform, "Button_Yes").gameObject.SendMessage("OnClick");
		server.Expect(ePACKET_ID.GS_PVP_REINFORCEMENT_GET_REQ);

		// The server's reinforcements: the archer at level 1 with 20 experience, the general 1021
		// past its last level (2), which is kept as its last with no experience.
		server.Reply(() => NrTSingleton<MyInfoManager>.Instance.GetExp(1005) == 20,
			GameHarness.Packet(ePACKET_ID.GS_PVP_REINFORCEMENT_GET_ACK, new GS_PVP_REINFORCEMENT_GET_ACK { Reinforce_Cnt = 2 },
				new Simulator.PVP_REINFORCEMENT_INFO { Kind = 1005, Level = 1, Exp = 20 }, new Simulator.PVP_REINFORCEMENT_INFO { Kind = 1021, Level = 3, Exp = 50 }));
		Assert.Equal(new long[] { 1, 2, 0 }, new long[] { NrTSingleton<MyInfoManager>.Instance.GetLevel(1005), NrTSingleton<MyInfoManager>.Instance.GetLevel(1021), NrTSingleton<MyInfoManager>.Instance.GetExp(1021) });
	}

	[Fact]
	public void TheStrategyTablesUnitInfoRaisesTheArchersPvPLevelWithMeritPoints()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		LobbyStage.lobby.SelectLobbyObject(GameObject.Find(eString.Get(LobbyObj.eStrObj.TableStrategy)));
		GameHarness.RunFrames(120, () => UIFormManager.Instance.FindUIForm<LobbyStrategyDlg>(string.Empty)?.Visible == true);
		UIFormManager.Instance.FindUIForm<LobbyStrategyDlg>(string.Empty).UIObject.transform.Find("Center/MyInfo").gameObject.SendMessage("OnClick");

		// The unit list opens on its soldiers' tab, its grids built from their rows; the buildings'
		// tab button shows the barrack among them.
		PVP_MyUnitListInfoDlg units = UIFormManager.Instance.FindUIForm<PVP_MyUnitListInfoDlg>(PVP_MyUnitListInfoDlg.UI_NAME);
		Transform buildings = units.UIObject.transform.Find("Center/Building");
		Assert.False(buildings.gameObject.activeSelf);
		units.UIObject.transform.Find("Center/Tab/Checkbox_Building").gameObject.SendMessage("OnClick");
		Assert.True(buildings.gameObject.activeSelf);
		Assert.Contains(buildings.GetComponentsInChildren<UIButtonEx>(true), b => b.name == "1_Barrack");

		// Back on the soldiers' tab, the list's archer opens its detail, at level 1 with no
		// experience of the 100 to level 2; its merit-point level-up asks for level 2.
		units.UIObject.transform.Find("Center/Tab/Checkbox_Unit").gameObject.SendMessage("OnClick");
		NkUtil.GetChild(units.UIObject.transform, "1_Archer").gameObject.SendMessage("OnClick");
		PVP_MyUnitSelectDlg detail = UIFormManager.Instance.FindUIForm<PVP_MyUnitSelectDlg>(string.Empty);
		UILabel exp = detail.UIObject.transform.Find("Center/SelectedUnitDetail/Label_Exp").GetComponent<UILabel>();
		Assert.Equal("0/100", exp.text);
		detail.UIObject.transform.Find("Center/Button_LvupXpNumber/Button_LvupXpNumber").gameObject.SendMessage("OnClick");
		GS_PVP_REINFORCEMENT_SET_REQ set = server.Expect(ePACKET_ID.GS_PVP_REINFORCEMENT_SET_REQ).GetPacket<GS_PVP_REINFORCEMENT_SET_REQ>();
		Assert.Equal(1005, set.Kind);
		Assert.False(set.MasterOrder);

		// The server raises it to its last level; the level-up shows, the detail is refreshed with
		// its last level's mark, and a second asks nothing.
		GameObject maxLevel = detail.UIObject.transform.Find("Center/SelectedUnitDetail/MaxLevel").gameObject;
		Assert.False(maxLevel.activeSelf);
		server.Reply(() => NrTSingleton<MyInfoManager>.Instance.GetLevel(1005) == 2,
			GameHarness.Packet(ePACKET_ID.GS_PVP_REINFORCEMENT_SET_ACK, new GS_PVP_REINFORCEMENT_SET_ACK { Kind = 1005, Level = 2, Exploit = 40, Cash = 0 }));
		Assert.True(UIFormManager.Instance.FindUIForm<PVP_SelectedMyinfo>("PVP_SelectedMyinfo").Visible);
		Assert.True(maxLevel.activeSelf);
		Assert.Equal(40, NrTSingleton<CUser>.Instance.Exploit);
		detail.UIObject.transform.Find("Center/Button_LvupXpNumber/Button_LvupXpNumber").gameObject.SendMessage("OnClick");
		GameHarness.RunFrames(5, () => false);
		Assert.Throws<System.TimeoutException>(() => server.Expect(ePACKET_ID.GS_PVP_REINFORCEMENT_SET_REQ));
	}

	[Fact]
	public void TheArchersDetailShowsTheBindTimeOfItsRowNotItsAttack()
	{
		using GameHarness.GameServer server = GameHarness.Lobby();
		// The stat tables give the units' stat set 0 (the archer's) one stat: the bind time (14).
		ValtaNix.NDataGenericLoader.LoadResources("[Table]\n14\tBIND_TIME\tbind\tpvp\t1\n", NrTSingleton<BaseTable.TablePvpUnitStatusInfo>.Instance, () => new BaseTable.NrPvpUnitStatusInfo());
		ValtaNix.NDataGenericLoader.LoadResources("[Table]\n0\tunit\t14\t0\t0\t0\t0\t0\t0\t0\t0\t0\n", NrTSingleton<BaseTable.TablePvpUnitDetail>.Instance, () => new BaseTable.NrPvpUnitDetailInfo());
		try
		{
			LobbyStage.lobby.SelectLobbyObject(GameObject.Find(eString.Get(LobbyObj.eStrObj.TableStrategy)));
			GameHarness.RunFrames(120, () => UIFormManager.Instance.FindUIForm<LobbyStrategyDlg>(string.Empty)?.Visible == true);
			UIFormManager.Instance.FindUIForm<LobbyStrategyDlg>(string.Empty).UIObject.transform.Find("Center/MyInfo").gameObject.SendMessage("OnClick");
			PVP_MyUnitListInfoDlg units = UIFormManager.Instance.FindUIForm<PVP_MyUnitListInfoDlg>(PVP_MyUnitListInfoDlg.UI_NAME);
			NkUtil.GetChild(units.UIObject.transform, "1_Archer").gameObject.SendMessage("OnClick");

			// The archer's level-1 row holds no bind time (0) and an attack of 30.
			PVP_MyUnitSelectDlg detail = UIFormManager.Instance.FindUIForm<PVP_MyUnitSelectDlg>(string.Empty);
			Assert.Equal("0", NkUtil.GetChild(detail.UIObject.transform, "UnitStats").Find("Label_Value").GetComponent<UILabel>().text);
		}
		finally
		{
			ValtaNix.NDataGenericLoader.LoadResources("[Table]\n", NrTSingleton<BaseTable.TablePvpUnitStatusInfo>.Instance, () => new BaseTable.NrPvpUnitStatusInfo());
			ValtaNix.NDataGenericLoader.LoadResources("[Table]\n", NrTSingleton<BaseTable.TablePvpUnitDetail>.Instance, () => new BaseTable.NrPvpUnitDetailInfo());
		}
	}
}
