using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class HeroShopTests
{
	/// <summary>A tap on the button at that path under the dialog's root.</summary>
	static void Tap(UIForm form, string path)
	{
		form.UIObject.transform.Find(path).gameObject.SendMessage("OnClick");
	}

	static T Label<T>(UIForm form, string path) where T : Component
	{
		return form.UIObject.transform.Find(path).GetComponent<T>();
	}

	/// <summary>
	/// The lobby, with the territory the server sends at login: its palace, the units given, and
	/// the general table holding the generals among them after the lord (slot 0).
	/// </summary>
	static int s_logins;

	static GameHarness.GameServer LobbyWith(params UNIT_INFO[] units)
	{
		GameHarness.GameServer server = GameHarness.Lobby();
		// The scene's click targets of the unit-making dialog, which a change of gems binds.
		if (GameObject.Find("UIEventUnitInfo") == null)
			new GameObject("UIEventUnitInfo").AddComponent<UIEventUnitInfo>();
		if (GameObject.Find("UIEventCash") == null)
			new GameObject("UIEventCash").AddComponent<UIEventCash>();
		GS_USER_GENERAL_TABLE_GET_ACK table = new GS_USER_GENERAL_TABLE_GET_ACK();
		for (int i = 0; i < units.Length; ++i)
			table.i32Slot[i + 1] = units[i].i32UnitKind;
		// The minutes played today tell this login's territory from an earlier test's.
		int minutes = ++s_logins;
		server.Reply(() => NrTSingleton<CUser>.Instance.DayPlayTimeMinute == minutes && NrTSingleton<CUser>.Instance.GetUserGeneralList().Count == units.Length,
			GameHarness.Packet(ePACKET_ID.GS_USER_GENERAL_TABLE_GET_ACK, table),
			GameHarness.Packet(ePACKET_ID.GS_AUTO_MAKE_UNIT_INFO_NFY, new GS_AUTO_MAKE_UNIT_INFO_NFY()),
			GameHarness.Packet(ePACKET_ID.GS_TERRITORYINFO_NFY, new GS_TERRITORYINFO_NFY { MapUniq = 1, Rice = 50, DayPlayTimeMinute = minutes }),
			GameHarness.Packet(ePACKET_ID.GS_ALL_OBJLIST_NFY, new GS_ALL_OBJLIST_NFY { BuildCnt = 1, UnitCnt = units.Length },
				System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(new object[] { new BUILD_INFO { i32BuildKind = 15, i64IDX = 100, i16Cell_X = 30, i16Cell_Y = 30, i32Level = 1 } }, units))));
		return server;
	}

	/// <summary>General 1021 at level 1 with 10 experience.</summary>
	internal static readonly UNIT_INFO General = new UNIT_INFO { i32UnitKind = 1021, i32Cnt = 1, i32UnitLevel = 1, i32UnitExp = 10 };

	static LobbyMainDlg LobbyMain()
	{
		return UIFormManager.Instance.FindUIForm<LobbyMainDlg>(LobbyMainDlg.UI_NAME);
	}

	[Fact]
	public void AGeneralFromTheListLevelsUpWithMeritPointsAndNotWithoutThem()
	{
		using GameHarness.GameServer server = LobbyWith(General);

		Tap(LobbyMain(), "BottomLeft/Btn_Grid/Button_GeneralList");
		LobbyGeneralListDlg list = UIFormManager.Instance.FindUIForm<LobbyGeneralListDlg>(string.Empty);
		Assert.True(list.Visible);
		Tap(list, "Bottom/Lobby_GeneralSelect/Lobby_GeneralSelect");
		SelectedGeneralInfoDlg info = UIFormManager.Instance.FindUIForm<SelectedGeneralInfoDlg>(string.Empty);
		Assert.True(info.Visible);
		// Level 1 of the general experience table ends at 100.
		Assert.Equal("10 / 100", Label<UILabel>(info, "Center/SelectedGeneralDetail/Label_Exp").text);

		// No merit points yet: a notice, and nothing goes out.
		const string LvUp = "Center/Button_LvupXpNumber/Button_LvupXpNumber";
		Tap(info, LvUp);
		GameHarness.RunFrames(3, () => false);
		Assert.Equal(0, NrTSingleton<CUser>.Instance.Exploit);

		// The server's notice of a package of 500 merit points; the level-up asks for the 90 the
		// level lacks.
		server.Reply(() => NrTSingleton<CUser>.Instance.Exploit == 500,
			GameHarness.Packet(ePACKET_ID.GS_BUY_STORE_PACKAGE_NFY, new GS_BUY_STORE_PACKAGE_NFY { i32PackageKind = 4001, i32BuyCount = 1, i32Exploit_Cur = 500 }));
		Tap(info, LvUp);
		GS_GENERAL_UPGRADE_REQ req = server.Expect(ePACKET_ID.GS_GENERAL_UPGRADE_REQ).GetPacket<GS_GENERAL_UPGRADE_REQ>();
		Assert.Equal(1021, req.generalkind);
		Assert.Equal(90, req.exploit);

		// Level 2 is the general's last: the detail shows it at its top.
		server.Reply(() => NrTSingleton<CUser>.Instance.Exploit == 410,
			GameHarness.Packet(ePACKET_ID.GS_GENERAL_UPGRADE_ACK, new GS_GENERAL_UPGRADE_ACK { generalkind = 1021, generallevel = 2, generalexp = 100, exploit_cur = 410 }));
		Assert.Equal(2, NrTSingleton<CUser>.Instance.GetUserGeneralList()[0].level);
		Assert.Equal("0", Label<UILabel>(info, "Center/SelectedGeneralDetail/Label_Exp").text);

		// Closing the detail, then the list, is back in the lobby.
		Tap(info, "TopRight/Button_Close");
		Tap(list, "TopRight/CloseButton");
		Assert.True(LobbyMain().Visible);
	}

	[Fact]
	public void AGeneralBoughtInTheShopTakesAFreeSlotOfTheGeneralTable()
	{
		using GameHarness.GameServer server = LobbyWith();

		Tap(LobbyMain(), "BottomRight/Button_Market/Button_Market");
		PVP_BuildSelectDlg shop = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>(string.Empty);
		Tap(shop, "Bottom/Grid_CheckBox/Checkbox_General");
		Tap(shop, "Bottom/BuildSelectDragPanel/Button_General/General_1021/General_1021");
		StoreSelectedGeneralDlg store = UIFormManager.Instance.FindUIForm<StoreSelectedGeneralDlg>(StoreSelectedGeneralDlg.FORM_NAME);
		Assert.True(store.Visible);
		// The general's store row: 100 gems, no merit-point price.
		Assert.Equal("100", Label<UILabel>(store, "Button_Cash/Cash/Label_Cash").text);
		Assert.False(store.UIObject.transform.Find("Button_Exploit").gameObject.activeSelf);

		Tap(store, "Button_Cash");
		GS_GENERAL_BUY_REQ buy = server.Expect(ePACKET_ID.GS_GENERAL_BUY_REQ).GetPacket<GS_GENERAL_BUY_REQ>();
		Assert.Equal(1021, buy.GeneralKind);
		Assert.Equal((byte)NrStoreGeneral.GENERAL_BUY_TYPE.CASH, buy.byType);

		// Bought: the general takes the table's first free slot after the lord, and the table goes out.
		server.Reply(() => !store.Visible,
			GameHarness.Packet(ePACKET_ID.GS_GENERAL_BUY_ACK, new GS_GENERAL_BUY_ACK { i32GeneralKind = 1021 }));
		GS_USER_GENERAL_TABLE_SET_REQ set = server.Expect(ePACKET_ID.GS_USER_GENERAL_TABLE_SET_REQ).GetPacket<GS_USER_GENERAL_TABLE_SET_REQ>();
		Assert.Equal(new[] { 1030, 1021, 0, 0, 0, 0, 0 }, set.i32Slot);
		Assert.Equal(1, NrTSingleton<CUser>.Instance.GetUserGeneralList().Count);

		// The server's table is the one kept.
		GS_USER_GENERAL_TABLE_SET_ACK kept = new GS_USER_GENERAL_TABLE_SET_ACK();
		kept.i32Slot = new[] { 0, 0, 1021, 0, 0, 0, 0 };
		server.Reply(() => NrTSingleton<CUser>.Instance.IsGeneralInTable(1021) == 2, GameHarness.Packet(ePACKET_ID.GS_USER_GENERAL_TABLE_SET_ACK, kept));
		Assert.Equal(1030, NrTSingleton<CUser>.Instance.UserGeneralTableSlot[0]);
		Tap(shop, "TopRight/CloseButton");
		Assert.True(LobbyMain().Visible);
	}

	/// <summary>Runes 901 (kind 5001, grade 2, for generals) and 902 (kind 5002, grade 1, for any unit) in the bag.</summary>
	static void RuneList(GameHarness.GameServer server)
	{
		server.Reply(() => NrTSingleton<Inventory>.Instance.GetRuneCount() == 2,
			GameHarness.Packet(ePACKET_ID.GS_RUNE_LIST_GET_NFY, new GS_RUNE_LIST_GET_NFY { cnt = 2 },
				new Simulator.RUNE_INFO { idx = 901, kind = 5001, level = 1 }, new Simulator.RUNE_INFO { idx = 902, kind = 5002, level = 1 }));
	}

	static void ConfirmMessageBox()
	{
		GameHarness.RunFrames(30, () => UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1") != null);
		NkUtil.GetChild(UIFormManager.Instance.FindUIForm<MessageBoxDlg>("MessageBox_Type1").transform, "Button_Yes").gameObject.SendMessage("OnClick");
	}

	[Fact]
	public void TheRuneBagListsTheServersRunesSellsOneAndGrowsByItsSlots()
	{
		using GameHarness.GameServer server = LobbyWith(General);
		RuneList(server);

		Tap(LobbyMain(), "BottomLeft/Btn_Grid/Button_RunesBag");
		RunesInventoryDlg bag = UIFormManager.Instance.FindUIForm<RunesInventoryDlg>(RunesInventoryDlg.UI_NAME);
		Assert.True(bag.Visible);
		// Highest grade first: the general's rune, then the other.
		const string Rows = "RunesList/Grid_GeneralList/RunesSelect_";
		Assert.Equal("Icon_Rune_Attack", Label<UISprite>(bag, Rows + "0000/Sprite_Runes").spriteName);
		Assert.Equal("Icon_Rune_Hp", Label<UISprite>(bag, Rows + "0001/Sprite_Runes").spriteName);

		// Sold for its grade's price, 40 merit points.
		Tap(bag, Rows + "0000");
		Assert.True(bag.UIObject.transform.Find("SelectedRunesInfo/Btn_Go/Type_General").gameObject.activeSelf);
		Tap(bag, "SelectedRunesInfo/Btn_Sell");
		Assert.Equal("40", Label<UILabel>(bag, "Runes_Sell/Label_Cost").text);
		Tap(bag, "Runes_Sell/Button_Yes");
		GS_RUNE_DELETE_SET_REQ sell = server.Expect(ePACKET_ID.GS_RUNE_DELETE_SET_REQ).GetPacket<GS_RUNE_DELETE_SET_REQ>();
		Assert.Equal(0, sell.delete_type);
		Assert.Equal(901L, sell.rune_id[0]);
		GS_RUNE_DELETE_SET_ACK sold = new GS_RUNE_DELETE_SET_ACK { cash = 100, exploit = 40 };
		sold.rune_id[0] = 901;
		server.Reply(() => NrTSingleton<Inventory>.Instance.GetRuneCount() == 1, GameHarness.Packet(ePACKET_ID.GS_RUNE_DELETE_SET_ACK, sold));
		Assert.Equal(40, NrTSingleton<CUser>.Instance.Exploit);
		Assert.Equal("Icon_Rune_Hp", Label<UISprite>(bag, Rows + "0000/Sprite_Runes").spriteName);

		// Ten more slots for 50 gems, confirmed.
		Tap(bag, "Btn_Enlarge");
		ConfirmMessageBox();
		server.Expect(ePACKET_ID.GS_RUNE_INVENTORY_SLOTCOUNT_ADD_REQ);
		server.Reply(() => NrTSingleton<Inventory>.Instance.RuneSlotMaxCount == 30,
			GameHarness.Packet(ePACKET_ID.GS_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK, new GS_RUNE_INVENTORY_SLOTCOUNT_ADD_ACK { cash = 50, slotcount = 30 }));
		Assert.Equal("1 / 30", Label<UILabel>(bag, "Btn_Enlarge/Label").text);
	}

	[Fact]
	public void AGeneralEquipsARuneFromTheBagIntoASlotAndAsksForAllItsSlots()
	{
		using GameHarness.GameServer server = LobbyWith(General);
		RuneList(server);
		Tap(LobbyMain(), "BottomLeft/Btn_Grid/Button_GeneralList");
		Tap(UIFormManager.Instance.FindUIForm<LobbyGeneralListDlg>(string.Empty), "Bottom/Lobby_GeneralSelect/Lobby_GeneralSelect");
		SelectedGeneralInfoDlg info = UIFormManager.Instance.FindUIForm<SelectedGeneralInfoDlg>(string.Empty);

		// The detail opens on the general's siege side; its rune list offers the rune for any unit
		// (the general-only one is not for siege slots); it is picked, and the change puts it in
		// the first siege slot.
		Tap(info, "Center/BtnGrid/Btn_RunesEquip");
		Transform offered = info.UIObject.transform.Find("Center/Runes/Recommend/RunesSelect_Drag");
		Assert.Equal("Icon_Rune_Hp", offered.Find("Sprite_Runes").GetComponent<UISprite>().spriteName);
		offered.gameObject.SendMessage("OnPress", true);
		Tap(info, "Center/Runes/Btn_RunesChange");
		Transform slot = info.UIObject.transform.Find("Center/SelectedGeneralDetail/EquipRunes_Grid").GetChild(0);
		slot.gameObject.SendMessage("OnClick");
		GS_RUNE_SET_REQ set = server.Expect(ePACKET_ID.GS_RUNE_SET_REQ).GetPacket<GS_RUNE_SET_REQ>();
		Assert.Equal(new[] { 902L, 1021, 1, 1 }, new long[] { set.rune_id[0], set.unit_kind[0], set.unit_slot_num[0], set.rune_state[0] });
		Assert.Equal(0L, set.rune_id[1]);

		// The server moves it from the bag onto the general: the slot shows it.
		GS_RUNE_SET_NFY moved = new GS_RUNE_SET_NFY();
		moved.rune_id[0] = 902; moved.rune_state[0] = 1; moved.rune_kind[0] = 5002; moved.rune_level[0] = 1; moved.unit_kind[0] = 1021; moved.unit_slot_num[0] = 1;
		server.Reply(() => NrTSingleton<Inventory>.Instance.GetRuneCount() == 1, GameHarness.Packet(ePACKET_ID.GS_RUNE_SET_NFY, moved));
		Assert.True(slot.Find("Sprite_port").gameObject.activeSelf);
		Assert.Equal("Icon_Rune_Hp", slot.Find("Sprite_port").GetComponent<UISprite>().spriteName);

		// Equip all asks the server to fill the general's siege slots.
		Tap(info, "Center/Runes/Btn_RunesChangeAll");
		GS_RUNE_SET_ALL_REQ all = server.Expect(ePACKET_ID.GS_RUNE_SET_ALL_REQ).GetPacket<GS_RUNE_SET_ALL_REQ>();
		Assert.Equal(1021, all.unit_kind);
		Assert.Equal(1, all.set_unit_state);
		Assert.Equal((ushort)(GameDef.eRUNEATB.SIEGE | GameDef.eRUNEATB.MAGIC), all.atb);
		Tap(info, "TopRight/Button_Close");
		Tap(UIFormManager.Instance.FindUIForm<LobbyGeneralListDlg>(string.Empty), "TopRight/CloseButton");
		Assert.True(LobbyMain().Visible);
	}

	[Fact]
	public void ARuneSlotTappedBeforeTheChangeButtonShowsItsRuneAndAfterItSwapsInThePickedRune()
	{
		using GameHarness.GameServer server = LobbyWith(General);
		// Rune 902 (for any unit) on the general's first siege slot, 903 of its kind in the bag.
		server.Reply(() => NrTSingleton<Inventory>.Instance.Runes.ContainsKey(903),
			GameHarness.Packet(ePACKET_ID.GS_RUNE_LIST_GET_NFY, new GS_RUNE_LIST_GET_NFY { cnt = 2 },
				new Simulator.RUNE_INFO { idx = 902, kind = 5002, level = 1, state = 1, unit_kind = 1021, unit_slot_num = 1 }, new Simulator.RUNE_INFO { idx = 903, kind = 5002, level = 1 }));
		Tap(LobbyMain(), "BottomLeft/Btn_Grid/Button_GeneralList");
		Tap(UIFormManager.Instance.FindUIForm<LobbyGeneralListDlg>(string.Empty), "Bottom/Lobby_GeneralSelect/Lobby_GeneralSelect");
		SelectedGeneralInfoDlg info = UIFormManager.Instance.FindUIForm<SelectedGeneralInfoDlg>(string.Empty);

		// The slot tapped shows its rune's details and asks nothing.
		GameObject slot = info.UIObject.transform.Find("Center/SelectedGeneralDetail/EquipRunes_Grid").GetChild(0).gameObject;
		slot.SendMessage("OnClick");
		Assert.True(info.UIObject.transform.Find("Center/SelectedRunes").gameObject.activeSelf);
		Assert.Equal("Icon_Rune_Hp", Label<UISprite>(info, "Center/SelectedRunes/RunseInfo/Sprite_Runes").spriteName);

		// The bag's rune picked, the change button, the slot: the picked rune goes in, the slot's
		// rune back to the bag.
		Tap(info, "Center/BtnGrid/Btn_RunesEquip");
		info.UIObject.transform.Find("Center/Runes/Recommend/RunesSelect_Drag").gameObject.SendMessage("OnPress", true);
		Tap(info, "Center/Runes/Btn_RunesChange");
		slot.SendMessage("OnClick");
		GS_RUNE_SET_REQ set = server.Expect(ePACKET_ID.GS_RUNE_SET_REQ).GetPacket<GS_RUNE_SET_REQ>();
		Assert.Equal(new long[] { 903, 1, 1, 902, 0, 0 }, new long[] { set.rune_id[0], set.rune_state[0], set.unit_slot_num[0], set.rune_id[1], set.rune_state[1], set.unit_slot_num[1] });
	}

	[Fact]
	public void TheOneConquestGeneralIsBoughtForItsGemsOnceConfirmedAndNotWithoutThem()
	{
		using GameHarness.GameServer server = LobbyWith();
		Tap(LobbyMain(), "BottomRight/Button_Market/Button_Market");
		PVP_BuildSelectDlg shop = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>(string.Empty);
		Tap(shop, "Bottom/Grid_CheckBox/Checkbox_General");
		const string King = "Bottom/BuildSelectDragPanel/Button_General/General_1030/General_1030";
		System.Func<CashNoticeDlg> price = () => UIFormManager.Instance.FindUIForm<CashNoticeDlg>("CashNotice");

		// Its price, 200 gems, is asked; confirmed without the gems, nothing goes out.
		Tap(shop, King);
		Assert.Equal("200[-]", Label<UILabel>(price(), "Button_Yes/Label_Cost").text);
		Tap(price(), "Button_Yes");
		server.Reply(() => NrTSingleton<CUser>.Instance.Cash == 300,
			GameHarness.Packet(ePACKET_ID.GS_BUY_STORE_PACKAGE_NFY, new GS_BUY_STORE_PACKAGE_NFY { i32PackageKind = 4001, i32BuyCount = 1, i32Cash_Cur = 300 }));

		// With a gem package's 300, the confirmed buy goes out; the server's reply counts it.
		Tap(shop, King);
		Tap(price(), "Button_Yes");
		Assert.Equal(1030, server.Expect(ePACKET_ID.GS_DISPOSABLE_GENERAL_BUY_REQ).GetPacket<GS_DISPOSABLE_GENERAL_BUY_REQ>().kind);
		server.Reply(() => NrTSingleton<CUser>.Instance.Cash == 100,
			GameHarness.Packet(ePACKET_ID.GS_DISPOSABLE_GENERAL_BUY_ACK, new GS_DISPOSABLE_GENERAL_BUY_ACK { cash = 100, count = 1 }, new DISPOSABLE_UNIT_INFO { unitKind = 1030, unitCount = 1 }));
		Assert.Equal(100, NrTSingleton<CUser>.Instance.Cash);
		Tap(shop, "TopRight/CloseButton");
		Assert.True(LobbyMain().Visible);
	}

	[Fact]
	public void EachShopTabBuysThroughItsOwnWayAndTheServersPackageIsApplied()
	{
		using GameHarness.GameServer server = LobbyWith();
		Tap(LobbyMain(), "BottomRight/Button_Market/Button_Market");
		PVP_BuildSelectDlg shop = UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>(string.Empty);
		const string Tabs = "Bottom/BuildSelectDragPanel/";

		// The rune tab (the shop opens on it): the daily box is free while its day has not begun.
		Tap(shop, Tabs + "Button_Runes/7001_BuyRunesButton/7001_BuyRunesButton");
		Assert.Equal(7001, server.Expect(ePACKET_ID.GS_RUNE_BUY_REQ).GetPacket<GS_RUNE_BUY_REQ>().kind);
		// The server draws a rune into the bag and starts the box's day; the acquire dialog shows
		// it and, once its buttons are up, buys one more for the box's 100 merit points.
		GS_RUNE_MAKE_ACK made = new GS_RUNE_MAKE_ACK { cash = 200, exploit = 150, item_box_kind = 7001, item_box_buy_time = PublicMethod.GetServerCurTime() };
		made.rune_id[0] = 911; made.rune_kind[0] = 5002; made.rune_level[0] = 1; made.description_rune_kind[0] = 5002;
		RuneAcquireDlg acquire = null;
		server.Reply(150, () => (acquire = UIFormManager.Instance.FindUIForm<RuneAcquireDlg>(RuneAcquireDlg.UI_NAME)) != null && acquire.UIObject.transform.Find("BtnGrid").gameObject.activeSelf,
			GameHarness.Packet(ePACKET_ID.GS_RUNE_MAKE_ACK, made));
		Assert.True(NrTSingleton<Inventory>.Instance.Runes.ContainsKey(911));
		Assert.Equal("100", Label<UILabel>(acquire, "BtnGrid/CostExploit/Label_Cost").text);
		Tap(acquire, "BtnGrid/Btn_OneMoreTime");
		Assert.Equal(7001, server.Expect(ePACKET_ID.GS_RUNE_BUY_REQ).GetPacket<GS_RUNE_BUY_REQ>().kind);

		// The boost and package tabs are paid with money: the purchase goes to billing.
		Tap(shop, "Bottom/Grid_CheckBox/Checkbox_Boost");
		Tap(shop, Tabs + "Button_Boost/1_BuyBoost_Date3/1_BuyBoost_Date3");
		Assert.Equal(3001, server.Expect(ePACKET_ID.GS_ITEM_PURCHASE_INFO_GET_REQ).GetPacket<GS_ITEM_PURCHASE_INFO_GET_REQ>().i32ItemIdx);
		Tap(shop, "Bottom/Grid_CheckBox/Checkbox_Package");
		Transform package = shop.UIObject.transform.Find(Tabs + "Button_Package/4001_BuyPackage_Win3");
		package.Find("4001_BuyPackage_Win3").gameObject.SendMessage("OnClick");
		Assert.Equal(4001, server.Expect(ePACKET_ID.GS_ITEM_PURCHASE_INFO_GET_REQ).GetPacket<GS_ITEM_PURCHASE_INFO_GET_REQ>().i32ItemIdx);
		// The server's notice of the package, once only, bought elsewhere: its 500 merit points
		// count, and the shop no longer offers it.
		GS_BUY_STORE_PACKAGE_NFY bought = new GS_BUY_STORE_PACKAGE_NFY { i32PackageKind = 4001, i32BuyCount = 1, byIsUnique = 1, i32Cash_Cur = 200, i32Exploit_Cur = 550 };
		server.Reply(() => NrTSingleton<CUser>.Instance.Exploit == 550, GameHarness.Packet(ePACKET_ID.GS_BUY_STORE_PACKAGE_NFY, bought));
		Assert.False(package.gameObject.activeSelf);

		// The ticket tab: five roulette tickets and one more for 50 gems.
		Tap(shop, "Bottom/Grid_CheckBox/Checkbox_Ticket");
		Tap(shop, Tabs + "Button_SpinTicket/1_8001_BuySpinTicketButton/8001_BuySpinTicketButton");
		GS_ROULETTE_TICKET_BUY_REQ ticket = server.Expect(ePACKET_ID.GS_ROULETTE_TICKET_BUY_REQ).GetPacket<GS_ROULETTE_TICKET_BUY_REQ>();
		Assert.Equal(new[] { 8001, 200, 150, 6 }, new[] { ticket.itemKind, ticket.beforeCash, ticket.afterCash, ticket.afterTicketNum - ticket.beforeTicketNum });
		server.Reply(() => NrTSingleton<CUser>.Instance.Cash == 150,
			GameHarness.Packet(ePACKET_ID.GS_ROULETTE_TICKET_BUY_ACK, new GS_ROULETTE_TICKET_BUY_ACK { type = 0, nowCash = 150, ticketNum = ticket.afterTicketNum }));
		Assert.Equal(ticket.afterTicketNum, NrTSingleton<CUser>.Instance.GetRoulette(NrRoulette.eSlotType.normal).TicketNum);
		// The answer frees the button: a second ticket is bought in the same session.
		Tap(shop, Tabs + "Button_SpinTicket/1_8001_BuySpinTicketButton/8001_BuySpinTicketButton");
		Assert.Equal(150, server.Expect(ePACKET_ID.GS_ROULETTE_TICKET_BUY_REQ).GetPacket<GS_ROULETTE_TICKET_BUY_REQ>().beforeCash);
		Tap(shop, "TopRight/CloseButton");
		Assert.True(LobbyMain().Visible);
	}

	/// <summary>The wheel's eight gem prizes of one to eight steps, the third taken when take3 is set.</summary>
	internal static void Prizes(ROULETTE_REWARD[] reward, int step, bool take3)
	{
		for (int i = 0; i < 8; ++i)
			reward[i] = new ROULETTE_REWARD { kind = (int)GameDef.E_ITEM_KIND.E_IK_GEM, level = 1, num = step * (i + 1), probability = 10, take = take3 && i == 2 ? 1 : 0 };
	}

	[Fact]
	public void TheRouletteSpinsATicketIntoItsPrizeAndResetsForItsGems()
	{
		using GameHarness.GameServer server = LobbyWith();
		// At login the server sends the normal roulette: two tickets, and its prizes.
		GS_ROULETTE_GET_NFY wheel = new GS_ROULETTE_GET_NFY { type = 0, ticketNum = 2 };
		Prizes(wheel.reward, 10, false);
		server.Reply(() => NrTSingleton<CUser>.Instance.roulette_Init, GameHarness.Packet(ePACKET_ID.GS_ROULETTE_GET_NFY, wheel));
		// The lobby's check, with the roulette hidden until opened, finds the normal roulette's
		// daily ticket due (none given yet) and tells the server.
		Assert.Equal(0, server.Expect(ePACKET_ID.GS_ROULETTE_CHECK_NFY).GetPacket<GS_ROULETTE_CHECK_NFY>().type);

		Tap(LobbyMain(), "TopLeft/BtnGrid/Btn_Roulette/Btn_Roulette");
		RouletteDlg roulette = UIFormManager.Instance.FindUIForm<RouletteDlg>(string.Empty);
		Assert.True(roulette.Visible);
		Assert.Equal("30", Label<UILabel>(roulette, "Center/Roulette/Sprite_Wheel/item_03/Label_itemNum").text);

		// Ready, then start: one ticket of the two goes.
		Tap(roulette, "Center/Button_Start/Button_Start");
		Tap(roulette, "Center/Button_Start2/Button_Start2");
		GS_ROULETTE_ACTION_REQ spin = server.Expect(ePACKET_ID.GS_ROULETTE_ACTION_REQ).GetPacket<GS_ROULETTE_ACTION_REQ>();
		Assert.Equal(new[] { 0, 2, 1 }, new[] { (int)spin.type, spin.beforeTicketNum, spin.afterTicketNum });

		// The server's pick, the 30 gems: the wheel stops on it and the prize dialog shows it.
		GS_ROULETTE_ACTION_ACK won = new GS_ROULETTE_ACTION_ACK { type = 0, ticketNum = 1, targetItemKind = (int)GameDef.E_ITEM_KIND.E_IK_GEM, targetItemLevel = 1, targetItemNum = 30 };
		Prizes(won.reward, 10, true);
		RouletteAfterDlg prize = null;
		server.Reply(600, () => (prize = UIFormManager.Instance.FindUIForm<RouletteAfterDlg>(string.Empty)) != null && prize.Visible,
			GameHarness.Packet(ePACKET_ID.GS_ROULETTE_ACTION_ACK, won));
		Assert.Equal("Icon_Gem", Label<UISprite>(prize, "Sprite_Result").spriteName);
		Tap(prize, "Btn_ok");
		Assert.True(roulette.UIObject.transform.Find("Center/Roulette/Sprite_Wheel/item_03/Sprite_cover").gameObject.activeSelf);

		// A reset (new prizes) costs the table's 10 gems: refused with none, sent once a gem
		// package brings 100.
		Tap(roulette, "Center/Button_Reset/Button_Reset");
		ConfirmMessageBox();
		server.Reply(() => NrTSingleton<CUser>.Instance.Cash == 100,
			GameHarness.Packet(ePACKET_ID.GS_BUY_STORE_PACKAGE_NFY, new GS_BUY_STORE_PACKAGE_NFY { i32PackageKind = 4001, i32BuyCount = 1, i32Cash_Cur = 100 }));
		// A moment later (the button ignores a second tap within 0.3 s).
		GameHarness.RunFrames(10, () => false);
		Tap(roulette, "Center/Button_Reset/Button_Reset");
		ConfirmMessageBox();
		GS_ROULETTE_RESET_REQ reset = server.Expect(ePACKET_ID.GS_ROULETTE_RESET_REQ).GetPacket<GS_ROULETTE_RESET_REQ>();
		Assert.Equal(new[] { 100, 90 }, new[] { reset.beforeCash, reset.afterCash });
		GS_ROULETTE_RESET_ACK fresh = new GS_ROULETTE_RESET_ACK { result = 1, type = 0, nowCash = 90 };
		Prizes(fresh.reward, 5, false);
		server.Reply(() => NrTSingleton<CUser>.Instance.Cash == 90, GameHarness.Packet(ePACKET_ID.GS_ROULETTE_RESET_ACK, fresh));
		Assert.Equal(90, NrTSingleton<CUser>.Instance.Cash);
		Assert.Equal("15", Label<UILabel>(roulette, "Center/Roulette/Sprite_Wheel/item_03/Label_itemNum").text);
		Tap(roulette, "TopRight/CloseButton");
		Assert.True(LobbyMain().Visible);
	}

	[Fact]
	public void TheLobbysEventButtonShowsTheServersEventsWithTheirDetailsAndTheAttendanceButtonItsDialog()
	{
		using GameHarness.GameServer server = LobbyWith();
		// With no event the lobby offers no event button (a tap on it reaches nothing).
		Transform eventButton = LobbyMain().UIObject.transform.Find("TopLeft/BtnGrid/Btn_Event");
		Assert.False(eventButton.gameObject.activeSelf);

		// The server's event, running since an hour and for a day; the lobby offers it once it
		// opens again, back from the shop.
		long now = PublicMethod.GetServerCurTime();
		EVENT_INFO gems = new EVENT_INFO { EventIdx = 1, StartTime = now - 3600, EndTime = now + 86400 };
		"gem_event".ToCharArray().CopyTo(gems.EventCode, 0);
		// And the daily ranking event (type 1), running since an hour.
		server.Reply(() => NrTSingleton<EventInfoManager>.Instance.GetCount() == 1 && RankingEventManager.Instance.GetStateCnt() == 1,
			GameHarness.Packet(ePACKET_ID.GS_EVENTINFO_NFY, new GS_EVENTINFO_NFY { Count = 1 }, gems),
			GameHarness.Packet(ePACKET_ID.GS_RANKING_EVENT_STATE_GET_NFY, new GS_RANKING_EVENT_STATE_GET_NFY { i32Cnt = 1 },
				new RANKING_EVENT_STATE_INFO { i32EventType = 1, i64StartTime = now - 3600, i64NextStartTime = now + 86400 }));
		Tap(LobbyMain(), "BottomRight/Button_Market/Button_Market");
		Tap(UIFormManager.Instance.FindUIForm<PVP_BuildSelectDlg>(string.Empty), "TopRight/CloseButton");
		Assert.True(eventButton.gameObject.activeSelf);

		// Its list shows the event as running; its detail shows the event's table row.
		Tap(LobbyMain(), "TopLeft/BtnGrid/Btn_Event/Btn_Event");
		EventDlg events = UIFormManager.Instance.FindUIForm<EventDlg>("Events2");
		Assert.True(events.Visible);
		const string Row = "DragPanel/MenuGrid/EventContentsMenu02/General/";
		Assert.True(events.UIObject.transform.Find(Row + "ing").gameObject.activeSelf);
		Assert.Equal("Event_Gem", Label<UISprite>(events, Row + "Sprite_ContentsFrame/Sprite_Contents").spriteName);
		Tap(events, Row + "Button_Join");
		EventDetailDlg detail = UIFormManager.Instance.FindUIForm<EventDetailDlg>("Events_Detail");
		Assert.True(detail.Visible);
		Assert.Equal("Event_Gem", Label<UISprite>(detail, "Sprite_Contents").spriteName);
		Tap(detail, "CloseButton");

		// The ranking event, listed first, shows the daily event's row and leads to its detail.
		const string Ranking = "DragPanel/MenuGrid/EventContentsMenu01/WeeklyRanking/";
		Assert.Equal("Event_Ranking_Daily", Label<UISprite>(events, Ranking + "Sprite_ContentsFrame/Sprite_Contents").spriteName);
		Tap(events, Ranking + "Button_Join");
		RankingEventDetailDlg ranking = UIFormManager.Instance.FindUIForm<RankingEventDetailDlg>(RankingEventDetailDlg.FORM_NAME);
		Assert.True(ranking.Visible);
		Tap(events, "Win/Button_Close");

		// The server's ranking event turns to a weekly one (type 2) alone: the list, opened again,
		// shows its row, and its detail lists it.
		server.Reply(() => RankingEventManager.Instance.GetDailyType() == 2,
			GameHarness.Packet(ePACKET_ID.GS_RANKING_EVENT_STATE_GET_NFY, new GS_RANKING_EVENT_STATE_GET_NFY { i32Cnt = 1 },
				new RANKING_EVENT_STATE_INFO { i32EventType = 2, i64StartTime = now - 3600, i64NextStartTime = now + 7 * 86400 }));
		Tap(LobbyMain(), "TopLeft/BtnGrid/Btn_Event/Btn_Event");
		// (The list refreshes its rows once a second.)
		UISprite row = Label<UISprite>(events, Ranking + "Sprite_ContentsFrame/Sprite_Contents");
		GameHarness.RunFrames(3000, () => row.spriteName == "Event_Ranking_Weekly");
		Assert.Equal("Event_Ranking_Weekly", row.spriteName);
		Tap(events, Ranking + "Button_Join");
		Assert.Equal("Event_Ranking_Weekly", Label<UISprite>(ranking, "RankingInfoTab/EventListBtnGrid/EventListBtn/Sprite_ContentsFrame/Sprite_Contents").spriteName);
		Tap(events, "Win/Button_Close");

		// The menu's attendance button opens the attendance dialog.
		Tap(LobbyMain(), "BottomLeft/EtcGrid/Button_attendence/Button_attendence");
		Assert.True(UIFormManager.Instance.FindUIForm<AttendanceDlg>(string.Empty).Visible);
	}

	[Fact]
	public void TheTerritorysInventoryButtonShowsTheStorageLevelAndTheServersItems()
	{
		// Into the territory from the lobby's castle; with it the server sends the items: two potions.
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO[0],
			GameHarness.Packet(ePACKET_ID.GS_USERITEM_NFY, new GS_USERITEM_NFY { num = 1 }, new ITEM_INFO { ItemKind = 300, ItemLevel = 1, ItemNum = 2 }));
		MainDlg hud = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		// The stage's load ends as its loading panel goes.
		GameHarness.RunFrames(300, () => UIFormManager.Instance.FindUIForm<LoadingDlg>("LoadingNew") == null);

		// The HUD's inventory button shows the storage panel, hidden until then.
		Transform storage = GameObject.Find("UI Root (2D)").transform.Find("ItemStorage_Inventory");
		Assert.False(storage.gameObject.activeSelf);
		hud.UIObject.transform.Find("03.BottomLeft/Btn_Grid/Button_Inventory").gameObject.SendMessage("OnClick");
		Assert.True(storage.gameObject.activeSelf);

		// No storage building: level 0; the item table's potion, two owned, then its other kinds
		// (herb, ore, bomb), none owned, and no other slot.
		Assert.Equal("Lv.0", storage.Find("LabelInvenLimit").GetComponent<UILabel>().text);
		Transform potion = storage.Find("ItemPanel/ItemButton120_1");
		Assert.True(potion.gameObject.activeSelf);
		Assert.Equal("potion", potion.Find("Sprite_item").GetComponent<UISprite>().spriteName);
		Assert.Equal("2", potion.Find("Label_count").GetComponent<UILabel>().text);
		Assert.Equal("0", storage.Find("ItemPanel/ItemButton120_2/Label_count").GetComponent<UILabel>().text);
		Assert.False(storage.Find("ItemPanel/ItemButton120_5").gameObject.activeSelf);

		// The first item checked shows its details; a tap on the bomb shows the bomb's, with only it
		// checked; the close button closes the panel.
		Transform info = storage.Find("ItemInfo");
		Assert.Equal("potion", info.Find("SlicedSprite_item").GetComponent<UISprite>().spriteName);
		Assert.Equal("2", info.Find("Label_count").GetComponent<UILabel>().text);
		storage.Find("ItemPanel/ItemButton120_4").gameObject.SendMessage("OnClick");
		Assert.Equal("bomb", info.Find("SlicedSprite_item").GetComponent<UISprite>().spriteName);
		Assert.Equal("Herb 2, Ore 1", info.Find("Label_Cost").GetComponent<UILabel>().text);
		Assert.True(storage.Find("ItemPanel/ItemButton120_4").GetComponent<UIToggle>().value);
		Assert.False(potion.GetComponent<UIToggle>().value);
		storage.Find("Button_Close").gameObject.SendMessage("OnClick");
		Assert.False(storage.gameObject.activeSelf);
	}
}
