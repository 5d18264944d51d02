/*
 * Runs a secret market dialog. It binds controls from the prefab hierarchy and fills a grid of
 * goods from the ItemMake order sheet. When a good is clicked, it lists that item's recipe
 * ingredients against the counts held in inventory. The selected item and quantity are shared
 * state: the cost properties, the ingredient rows and the outgoing make and buy packets all read
 * them. Rows are created from templates only when more are needed, then reused, and extra rows are
 * hidden rather than destroyed. BindUIControls must therefore run before Init and Open.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

public class SecretmarketDlg : UIForm
{
	public static string FORM_NAME = "SecretMarket2";

	/// <summary>
	/// Keys for the shops dictionary. BindUIControls registers only the market panel, so
	/// EnterShop(shop.inventory) hides every registered panel.
	/// </summary>
	enum shop
	{
		market,
		inventory
	}

	UnityEngine.Transform trans_win;

	UILabel label_buycash;
	UILabel label_buygold;


	#region market
	UIScrollView scrl_market_goods;
	UIGrid grid_market_goods;
	UILabel label_market_select_item_num;
	UIScrollView scrl_market_ingredient;
	UIGrid grid_market_ingredient;
	/// <summary>
	/// Null means nothing is chosen: the cost properties return 0 and the ingredient grid is
	/// hidden. It is cleared on Open, in EnterShop and after a make request is sent.
	/// </summary>
	public BaseTable.NrItemInfo select_item = null;
	/// <summary>
	/// Stays at 1 in this class. It goes into the gold buy packet and the cash userdata string, and
	/// it sets the daily make limit lookup.
	/// </summary>
	int market_level = 1;
	int _select_item_num = 1;
	/// <summary>
	/// The setter clamps to a minimum of 1, so assigning 0 or -3 stores 1. It then refreshes the
	/// quantity and both cost labels, which read the clamped value through the cost properties.
	/// </summary>
	int select_item_num
	{
		get 
		{ 
			return _select_item_num; 
		}
		set 
		{
			_select_item_num = value;
			if(_select_item_num<1)
			{
				_select_item_num = 1;
			}
			
			if(label_market_select_item_num!=null)
			{
				label_market_select_item_num.text = _select_item_num.ToString();
			}

			if(label_buycash!=null)
			{
				// N0 adds group separators and no decimals, so 12500 shows as "12,500" under the
				// current culture. "[-]" is the NGUI tag that closes a colour section.
				label_buycash.text = string.Format("{0:N0}[-]", buy_cash_cost);
			}
			
			if(label_buygold!=null)
			{
				label_buygold.text = string.Format("{0:N0}[-]", buy_gold_cost);
			}
		}
	}

	/// <summary>
	/// Unit cash price times quantity, for example COST_CASH 30 with quantity 4 gives 120. The int
	/// multiplication is unchecked.
	/// </summary>
	int buy_cash_cost
	{
		get
		{
			if (select_item == null)
				return 0;
			
			return select_item.COST_CASH * select_item_num;
		}
	}
	
	int buy_gold_cost
	{
		get
		{
			if (select_item == null)
				return 0;
			
			return select_item.COST_GOLD * select_item_num;
		}
	}
	#endregion market

	/// <summary>
	/// Panel per shop kind. EnterShop activates the matching entry and deactivates the rest.
	/// </summary>
	Dictionary<shop, GameObject> shops = new Dictionary<shop, GameObject>();

	UIToggle toggle_market_checkbox;
	UILabel label_soldout;
	
	/// <summary>
	/// Looks up children by exact name, one level at a time. The checkbox button and its toggle are
	/// bound to the same child, so a click re-enters the market while the toggle state stays
	/// readable.
	/// </summary>
	public override void BindUIControls()
	{
		trans_win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

		UnityEngine.Transform confrim = NkUtil.GetChildNoRecursive(trans_win, "CloseButton");
		
		UIButton close = null;
		BindControl<UIButton>(confrim, ref close, "CloseButton");
		BindEvent(close, Close);
		
		UnityEngine.Transform checkbox_root = NkUtil.GetChildNoRecursive(UIObject.transform, "CheckBox");
		
		UIButtonEx btn_Checkbox_RandomMarket = null;
		BindControl<UIButtonEx>(checkbox_root, ref btn_Checkbox_RandomMarket, "Checkbox_RandomMarket");
		BindEvent(btn_Checkbox_RandomMarket, OnClickMarket);
		BindControl<UIToggle>(checkbox_root, ref toggle_market_checkbox, "Checkbox_RandomMarket");


		#region Market
		GameObject market = NkUtil.GetChildNoRecursive(UIObject.transform, "RandomMarket").gameObject;
		shops.Add(shop.market, market);

		BindControl<UIScrollView>(market.transform,ref scrl_market_goods,"GoodsDragPanel"); 

		BindControl<UIGrid>(market.transform,ref grid_market_goods,"Grid_Goods"); 

		BindControl<UILabel>(market.transform,ref label_soldout, "Label_Soldout");

		UnityEngine.Transform Start = NkUtil.GetChildNoRecursive(market.transform, "Button_Start");
		UIButtonEx btn_reset = Start.GetComponent<UIButtonEx>();
		BindEvent(btn_reset, OnClickStartMaking);

		BindControl<UIScrollView>(market.transform,ref scrl_market_ingredient,"IngredientsDragPanel"); 

		BindControl<UIGrid>(market.transform,ref grid_market_ingredient,"Grid_Ingredients"); 

		UnityEngine.Transform reset = NkUtil.GetChildNoRecursive(market.transform, "Button_reset");
		UIButtonEx btn_testbox1 = reset.GetComponent<UIButtonEx>();
		BindEvent(btn_testbox1, OnClickReset);

		UILabel reset_cost = null;
		BindControl<UILabel>(reset,ref reset_cost,"Label_Cost");
		// The fixed reset price shown here matches the Cash < 10 check in OnClickReset.
		reset_cost.text = "10";
		#endregion Market
	}
	
	public override void BindUIEvents()
	{
	}
	
	public override void SetControl()
	{
	}
	
	/// <summary>
	/// Creates the goods rows and ingredient rows once. Open later tops up the goods rows if the
	/// order sheet has grown.
	/// </summary>
	public override void Init()
	{
		InitMarketGoods();
		InitIngredients(grid_market_ingredient);

	}
	
	
	public override void Update()
	{
	}
	
	/// <summary>
	/// base.Open runs first so that UIObject is active. Otherwise UpdateMarket would return early
	/// because of its activeInHierarchy check.
	/// </summary>
	public override void Open()
	{
        base.Open();


		select_item_num = 1;
		select_item = null;
		grid_market_ingredient.gameObject.SetActive(false);
		toggle_market_checkbox.value = true;
		InitMarketGoods();
		EnterShop(shop.market);
		UpdateMarket();

		AudioManager.Instance.PlaySFX(UIObject, "ETC/ui_sfx_market_enter_button",true, AudioManager.ePlayType.OVERLAP);
	}

	public override void Close()
	{
		// Clears every goods toggle before the form closes, so the next Open starts with no row
		// highlighted.
		InitToggle();
		base.Close();
	}

	/// <summary>
	/// Iterates the order sheet count and expects at least that many grid children, which
	/// InitMarketGoods guarantees. optionCanBeNone is raised briefly so that an NGUI toggle in a
	/// group may be switched off, then lowered again.
	/// </summary>
	public void InitToggle()
	{
		int count = NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Count;
		for (int i = 0; i < count; i++)
		{
			UnityEngine.Transform item = grid_market_goods.gameObject.transform.GetChild(i);
			
			UIToggle toggle = item.GetComponent<UIToggle>();
			toggle.optionCanBeNone = true;
			toggle.value = false;
			toggle.optionCanBeNone = false;
		}
	}
	
	/// <summary>
	/// Adds only the missing rows, so 3 children and 7 order sheet entries add 4 rows. Rows are
	/// never removed here.
	/// </summary>
	public void InitMarketGoods()
	{
		Object obj_resource = Load_Non_Instantiate("Interface/Market_Goods3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		GameObject originobj = obj_resource as GameObject;
		
		int item_count = grid_market_goods.gameObject.transform.childCount;

		int count = NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Count;
		for (int i = item_count; i < count; i++)
		{
			NGUITools.AddChild(grid_market_goods.gameObject, originobj);
		}

		UpdateMarketGoods();
	}

	/// <summary>
	/// Rebinds labels, sprite, level and both buttons on each refresh. The button data carries the
	/// item info that the click handlers read back.
	/// </summary>
	void UpdateMarketGoods()
	{
		int count = NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Count;
		for (int i = 0; i < count; i++)
		{
			// 최대 10개 까지만 보여준다.
			if (i >= 10)
				break;

			UnityEngine.Transform item = grid_market_goods.gameObject.transform.GetChild(i);

			int item_kind = NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet[i].item_kind;
			int item_level = NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet[i].item_level;

			// An entry with no table info is skipped and its row keeps whatever state it had
			// before.
			BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(item_kind, item_level);
			if (itemInfo == null)
				continue;
            
			item.gameObject.SetActive(true);
			
			UILabel label_name = null;
			BindControl<UILabel>(item, ref label_name, "Label_Name");
			label_name.text = itemInfo.ITEM_NAME;

			UISprite image_item = null;
			BindControl<UISprite>(item, ref image_item, "Sprite_body");
			image_item.spriteName = itemInfo.ITEM_IMAGE;

			UILabel LV = null;
			BindControl<UILabel>(item, ref LV, "Label_Level");
			LV.text = string.Format("Lv.{0}", item_level);
			// The level label is visible only when SHOW_ITEM_LV is positive.
			LV.gameObject.SetActive((itemInfo.SHOW_ITEM_LV > 0));
			
			UIButtonEx btn_Item = null;
			
			btn_Item = item.GetComponent<UIButtonEx>();
			btn_Item.data = itemInfo;
			BindEvent(btn_Item, OnClickMarketGood);

			UIButtonEx btn_Help = null;
			BindControl<UIButtonEx>(item, ref btn_Help, "Button_Help");
			BindEvent(btn_Help, onclick_help);
			btn_Help.data = itemInfo;
		}

		// Hides rows beyond the order sheet count that are left over from a longer earlier sheet.
		for(int i = count; i < grid_market_goods.gameObject.transform.childCount; ++i)
		{
			grid_market_goods.gameObject.transform.GetChild(i).gameObject.SetActive(false);
		}


		grid_market_goods.Reposition();

		// The sold-out label appears only when the order sheet is empty.
		label_soldout.gameObject.SetActive(NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Count <= 0);
	}

	/// <summary>
	/// Reads the item from the data of the button that fired. Items of type MATERIAL open the
	/// material dialog and every other type opens the general info dialog.
	/// </summary>
	void onclick_help()
	{
		BaseTable.NrItemInfo item = (BaseTable.NrItemInfo)((UIButtonEx)UIButton.current).data;

		if(item.ITEM_TYPE == "MATERIAL")
		{
			ItemMaterialInfoDlg form = UIFormManager.Instance.GetUIForm<ItemMaterialInfoDlg>(ItemMaterialInfoDlg.PREFNAME, "UI Root (2D)");
			form.Open(item);
		}
		else
		{
			ItemMoreInfo form = UIFormManager.Instance.GetUIForm<ItemMoreInfo>(ItemMoreInfo.PREFNAME, "UI Root (2D)");
			form.Open(item);
		}

	}
	
	/// <summary>
	/// Builds ingredient rows from a template, sized from the count of MATERIAL items, and hides
	/// the grid until an item is selected.
	/// </summary>
	void InitIngredients(UIGrid _gird)
	{
		Object obj_resource = Load_Non_Instantiate("Interface/Market_Ingredients3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		GameObject originobj = obj_resource as GameObject;


		List<BaseTable.NrItemInfo> listMaterial =  NrTSingleton<BaseTable.TableItem>.Instance.GetItemsbyType("MATERIAL");
		int count = listMaterial.Count;
		for (int i = 0; i < count-1; i++)
		{
			NGUITools.AddChild(_gird.gameObject, originobj);
		}
		
		_gird.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Public refresh that does nothing while the dialog is hidden.
	/// </summary>
	public void UpdateMarket()
	{
		if(UIObject.activeInHierarchy == false)
			return;

		UpdateMarketGoods();
		UpdateIngredients(grid_market_ingredient, select_item);
	}
	
	/// <summary>
	/// Walks the three recipe slots and skips kinds &lt;= 0. Visible slots are packed into rows 0,
	/// 1, 2 in order through active_count. A null recipe returns without changing the grid's
	/// visibility.
	/// </summary>
	void UpdateIngredients(UIGrid _gird, BaseTable.NrItemInfo _item)
	{
		if(_item == null)
		{
			_gird.gameObject.SetActive(false);
			return;
		}

		ItemRecipe recipe = NrTSingleton<ItemMake>.Instance.get_secret_market_odersheet(_item.ITEM_KIND, _item.ITEM_LV);
		if (recipe == null)
			return;

		_gird.gameObject.SetActive(true);

		int active_count = 0;
		for (int i = 0; i < 3; i++)
		{
			if (recipe.recipe_kind[i] <= 0)
				continue;

			UnityEngine.Transform ingredient = _gird.gameObject.transform.GetChild(active_count);

			ingredient.gameObject.SetActive(true);

			int kind = recipe.recipe_kind[i];
			// The required amount scales with quantity, so recipe_num 2 and quantity 3 need 6.
			int num = recipe.recipe_num[i] * select_item_num;

			int _num = NrTSingleton<Inventory>.Instance.GetItemNum(kind, 1);

			BaseTable.NrItemInfo itemData = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind);

			UISprite item = null;
			BindControl<UISprite>(ingredient, ref item, "Sprite_Item");
			item.spriteName = itemData.ITEM_IMAGE;

			UILabel quantity = null;
			BindControl<UILabel>(ingredient, ref quantity, "Label_Quantity");

			UILabel name = null;
			BindControl<UILabel>(ingredient, ref name, "Label_Name");
			name.text = itemData.ITEM_NAME;

			UIButtonEx btn_Help = null;
			BindControl<UIButtonEx>(ingredient, ref btn_Help, "Button_Help");
			BindEvent(btn_Help, onclick_help);
			btn_Help.data = itemData;

			// Held below required shows red, for example 4 held and 6 needed gives "[FF2211]4/6".
			if (_num < num){
				quantity.text =string.Format("[FF2211]{0}/{1}", _num,num);
			}else{
				quantity.text =string.Format("{0}/{1}", _num,num);
			}

			active_count++;
		}
		
		// Hides rows left over from a recipe with more slots.
		for(int i = active_count; i < _gird.transform.childCount; ++i)
		{
			UnityEngine.Transform ingredient = _gird.gameObject.transform.GetChild(i);
			ingredient.gameObject.SetActive(false);
		}
		
		_gird.Reposition();
	}

	void OnClickMarketGood()
	{
		GameObject goButton = UIButton.current.gameObject;

		UIButtonEx uiButtonEx = goButton.GetComponent<UIButtonEx>();

		// select_item is assigned before the quantity setter runs, so the cost labels it refreshes
		// use the new item's prices.
		select_item = (BaseTable.NrItemInfo)uiButtonEx.data;

		select_item_num = 1;

        UpdateIngredients(grid_market_ingredient, select_item);


	}

	/// <summary>
	/// Packs kind, quantity, market level and cost into a comma string that the message box passes
	/// back as userdata to on_buy_item_yes.
	/// </summary>
	void OnclickBuyCash()
	{
		if (select_item == null)
			return;

		int cost = buy_cash_cost;
		string name = select_item.ITEM_NAME;

		string text = ValtaNix.NTextManager.Instance.GetText("System", "217");
		string popup_text = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref popup_text, text, "ItemName", name);

		string item_info = string.Format("{0},{1},{2},{3}", select_item.ITEM_KIND, select_item_num, market_level, cost);

		string title = ValtaNix.NTextManager.Instance.GetText("System", "218");
		NrTSingleton<MessageBox>.Instance.SetCashMessage(on_buy_item_yes, null, title, popup_text, cost, item_info);

	}

	/// <summary>
	/// Parses by position: index 2 is the market level and index 3 is the cost, matching the order
	/// in which OnclickBuyCash formats them.
	/// </summary>
	void on_buy_item_yes(string userdata)
	{
		string[] values = userdata.Split(new char[] { ',' });

		int item_kind = int.Parse(values[0]);
		int num = int.Parse(values[1]);
		int cost = int.Parse(values[3]);
		int market_level = int.Parse(values[2]);
		
		
		NrTSingleton<TerritoryWorker>.Instance.tryToBuyItem(item_kind, num, market_level, cost);

        AudioManager.Instance.PlaySFX(UIObject, "ETC/ui_sfx_jewel_use", true, AudioManager.ePlayType.OVERLAP);
	}
	
	/// <summary>
	/// Rejects the buy when GetRice is below the gold cost or when the purchase would exceed the
	/// daily make limit for this market level.
	/// </summary>
	void OnClickBuyGold()
	{
		if (select_item == null)
			return;
		
		int cost = buy_gold_cost;
		
		if (NrTSingleton<CTerritory>.Instance.GetRice() < cost)
		{
			string text = ValtaNix.NTextManager.Instance.GetText("Interface", "266");
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.CENTER_NOTICE_ALL);
			return;
		}
		
		int maxItemNum = NrTSingleton<TableMarketInfo>.Instance.GetMakeNum(market_level, select_item.ITEM_KIND);
		int itemCount = NrTSingleton<ItemMake>.Instance.get_daily_item_make_count(select_item.ITEM_KIND);
		// With a limit of 5 and 3 already made, a quantity of 2 leaves 0 and is allowed, while a
		// quantity of 3 leaves -1 and is refused.
		int remainCount = maxItemNum - itemCount - select_item_num;

		if (remainCount < 0)
		{
			string text = ValtaNix.NTextManager.Instance.GetText("Interface", "1622");
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.CENTER_NOTICE_ALL);
			return;
		}


		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/ui_sfx_gold_use",true, AudioManager.ePlayType.FORCE);
		
		// 상점에서 아이템 구매 요청
		
		PROTOCOL.GAME.GS_ITEM_BUY_REQ packet = new PROTOCOL.GAME.GS_ITEM_BUY_REQ();
		packet.ItemKind = select_item.ITEM_KIND;
		packet.ItemGroupNum = select_item_num;
		// Gold-only purchase: the cash field is zeroed and the full gold cost is sent.
		packet.UseCash = 0;
		packet.UseGold = cost;
		
		packet.MarketLevel = market_level;
		
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_BUY_REQ
			                                         , packet);
		
	}
	
	/// <summary>
	/// Same guards as StartMakeItem, repeated before delegating.
	/// </summary>
	void OnClickStartMaking()
	{
		if (select_item == null)
			return;

		if (select_item_num < 1)
			return;

		StartMakeItem();
	}

	/// <summary>
	/// Needs at least 10 cash, the price written on the reset label. It then requests a new order
	/// sheet through GlobalFunc.
	/// </summary>
	void OnClickReset(){

		if( NrTSingleton<CUser>.Instance.Cash <10){
			string text = ValtaNix.NTextManager.Instance.GetText("Interface", "1620");
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.CENTER_NOTICE_ALL);
			return ;
		}

		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/ui_sfx_jewel_use",true, AudioManager.ePlayType.FORCE);

		GlobalFunc.send_item_order_sheet(true);
	}

	void StartMakeItem()
	{
		if (select_item == null)
			return;
		
		if (select_item_num < 1)
			return;
		
		bool materialEnough;
		bool timeEnough;
		bool availableTry;
		// The local check must pass before any packet is sent. On failure a single notice is
		// shown.
		if (!NrTSingleton<ItemMake>.Instance.CanMakeItem_SecretMarket(select_item.ITEM_KIND, select_item.ITEM_LV, select_item_num, out materialEnough, out timeEnough, out availableTry))
		{
			string text = ValtaNix.NTextManager.Instance.GetText("Interface", "1621");
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.CENTER_NOTICE_ALL);
			return;
		}
		
		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/ui_sfx_exchangs_button",true, AudioManager.ePlayType.FORCE);

		PROTOCOL.GAME.GS_ITEM_MAKE_REQ packet = new PROTOCOL.GAME.GS_ITEM_MAKE_REQ();
		packet.Make_ItemKind = select_item.ITEM_KIND;
		packet.Make_ItemGroupNum = select_item_num;
		packet.Make_ItemLevel = select_item.ITEM_LV;	
		packet.isSecret = true;
		packet.isFree = false;
		
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_MAKE_REQ, packet);
		// Clearing the selection makes later cost reads return 0 and blocks repeat make or buy
		// clicks until a new good is chosen.
		select_item = null;

	}
	
	void EnterShop(shop val)
	{
        // With int arguments Random.Range excludes the upper bound, so idx here is 1 and the voice
        // clip name ends in "01".
        int idx = UnityEngine.Random.Range(1, 2);
		switch (val)
		{
		case shop.market:
			AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, string.Format("BUILDING/market_npc_man_vox_0{0}",idx), true, AudioManager.ePlayType.FORCE);
			break;
		case shop.inventory:
			break;
		}

		// Entering a shop resets the quantity and selection and hides the ingredient grid, so no
		// stale recipe remains visible.
		select_item_num = 1;
		select_item = null;
		grid_market_ingredient.gameObject.SetActive(false);

		foreach(KeyValuePair<shop, GameObject> keyValue in shops)
		{
			if(keyValue.Key == val)	keyValue.Value.SetActive(true);
            else keyValue.Value.SetActive(false);
		}

		InitToggle();
	}

	void OnClickMarket()
	{
		EnterShop(shop.market);
	}

	void OnClickInventory()
	{
		EnterShop(shop.inventory);
	}

	public void ShowInventoryTap()
	{
	}

}
