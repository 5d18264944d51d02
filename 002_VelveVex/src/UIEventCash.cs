/*
 * Click handlers for purchases paid in cash: resource top-ups, horse refills, instant completion
 * of buildings or item making, general treatment and hiring, protection time and cash packs.
 * Public parameterless methods act as button callbacks. They get the clicked object from
 * UIButton.current and call a private overload of the same name. Most handlers work out a price
 * and pack the values into a comma-separated userdata string. They pass that string and a matching
 * on_..._yes callback to the MessageBox singleton. The callback splits the string and forwards the
 * parsed fields to a TerritoryWorker request, so the field order each handler writes must match
 * the order its callback parses.
 */
using UnityEngine;
using System;
using ValtaNix;

public class UIEventCash : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	    	
	}

    public enum eType
    {
        NONE,

        BUILD,
        EXTEND,
    }
    //-------------------------------------------------------------------
    public void OnClickBuy()
    {
        // UIButton.current is the button whose click is being dispatched right now, so this
        // wrapper only makes sense when called from that event.
        GameObject obj = UIButton.current.gameObject;
        OnClickBuy(obj);
    }
    
    private void OnClickBuy(GameObject sender)
    {
        // The sender's panel is closed first, then the click is forwarded to MessageBox.OnYes.
        UITool.ClosePanel(sender);

        NrTSingleton<MessageBox>.Instance.OnYes();

        return;
    }

    /// <summary>
    /// Buys rice up to 10% of capacity, never more than the free space. Example: capacity 1000 and
    /// stock 700 leave 300 free; 10% is 100, so invest is 100 and the userdata is
    /// "rice,&lt;cost&gt;,100,10". Unlike the tree handlers, it calls on_buy_resource_yes directly,
    /// so no confirmation box opens.
    /// </summary>
    private void OnClickBuyRice10(GameObject sender)
    {
        int rice_max = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.RESOURCE_RICE);
        int invest = 0;

        invest = rice_max - NrTSingleton<CTerritory>.Instance.GetRice();
        // The cast truncates toward zero, so a capacity of 15 gives 1, not 1.5.
        int temp = (int)((float)rice_max * 0.1f);

        if (temp < invest)
            invest = temp;

        int cash = GlobalFunc.GetCostZemFromResource(invest);

        // When the cost is not positive, system text 274 is shown and nothing is requested.
        if (cash <= 0)
        {
            GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("System", "274"), GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDATE_SM, 0);
            return;
        }

        string text_ask = NTextManager.Instance.GetText("System", "152");
        string temp_str = string.Empty;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref temp_str,
                                    text_ask, "param", invest.ToString("N0"));

        // Fields are kind, cost, amount and percentage tag, in the order on_buy_resource_yes
        // splits them.
        string kind_str = "rice,";
        kind_str += cash;
        kind_str += ",";
        kind_str += invest;
        kind_str += ",";
        kind_str += "10";
		
		on_buy_resource_yes(kind_str);
	}

	/// <summary>
	/// Same flow as OnClickBuyRice10 with a 50% cap. Example: capacity 1000 and stock 300 leave 700
	/// free, which is capped to 500 and tagged 50.
	/// </summary>
	private void OnClickBuyRice50( GameObject sender )
	{
        int rice_max = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.RESOURCE_RICE);
		int invest = 0;
		
		invest = rice_max - NrTSingleton<CTerritory>.Instance.GetRice();
		int temp = (int)((float)rice_max * 0.5f);

        if (temp < invest)
            invest = temp;

        int cash = GlobalFunc.GetCostZemFromResource(invest);

        if (cash <= 0)
        {
            GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("System", "274"), GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDATE_SM, 0);
            return;
        }

        string text_ask = NTextManager.Instance.GetText("System", "152");
        string temp_str = string.Empty;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref temp_str,
                                    text_ask, "param", invest.ToString("N0"));

        string kind_str = "rice,";
        kind_str += cash;
        kind_str += ",";
        kind_str += invest;
        kind_str += ",";
        kind_str += "50";
		
		on_buy_resource_yes(kind_str);
	}

	/// <summary>
	/// Fills all the free rice space in one purchase and tags it 100.
	/// </summary>
	private void OnClickBuyRiceMAX( GameObject sender )
	{
		int rice_max = NrTSingleton<CTerritory>.Instance.GetMaxResource( GameDef.eResourceType.RESOURCE_RICE );
		int invest = 0;
		
		invest = rice_max - NrTSingleton<CTerritory>.Instance.GetRice();
		
		// invest can exceed rice_max only if the reported stock is negative, so in normal use
		// invest is simply the free space.
		if( rice_max < invest )
			invest = rice_max;

        int cash = GlobalFunc.GetCostZemFromResource(invest);

        if (cash <= 0)
        {
            GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("System", "274"), GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDATE_SM, 0);
            return;
        }

        string text_ask = NTextManager.Instance.GetText("System", "152");
        string temp_str = string.Empty;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref temp_str,
                                    text_ask, "param", invest.ToString("N0"));

        string kind_str = "rice,";
        kind_str += cash;
        kind_str += ",";
        kind_str += invest;
        kind_str += ",";
        kind_str += "100";

        on_buy_resource_yes(kind_str);
    }

    /// <summary>
    /// Tree version of the 10% purchase, using system text 153 for the prompt. Instead of buying at
    /// once, it opens a cash confirmation box. The box's callback receives userdata such as
    /// "tree,&lt;cost&gt;,&lt;amount&gt;,10".
    /// </summary>
    private void OnClickBuyTree10(GameObject sender)
    {
        int tree_max = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.RESOURCE_TREE);
        int invest = 0;

        invest = tree_max - NrTSingleton<CTerritory>.Instance.GetTree();
        int temp = (int)((float)tree_max * 0.1f);

        if (temp < invest)
            invest = temp;

        int cash = GlobalFunc.GetCostZemFromResource(invest);

        if (cash <= 0)
        {
            GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("System", "274"), GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDATE_SM, 0);
            return;
        }

        string text_ask = NTextManager.Instance.GetText("System", "153");
        string temp_str = string.Empty;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref temp_str,
                                    text_ask, "param", invest.ToString("N0"));

        string msg = temp_str;

        string userdata = string.Format("tree,{0},{1},{2}", cash, invest, 10);
        string title_msg = NTextManager.Instance.GetText("System", "67"); // 자원 투자

        // The cost goes to the box as its own argument and also inside userdata.
        // on_buy_resource_yes is handed over as the callback that parses it.
        NrTSingleton<MessageBox>.Instance.SetCashMessage(on_buy_resource_yes, null, title_msg, msg, cash, userdata, false);

        return;
    }

    /// <summary>
    /// Same as OnClickBuyTree10 except for the 50% cap and the tag 50.
    /// </summary>
    private void OnClickBuyTree50(GameObject sender)
    {
        int tree_max = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.RESOURCE_TREE);
        int invest = 0;

        invest = tree_max - NrTSingleton<CTerritory>.Instance.GetTree();
        int temp = (int)((float)tree_max * 0.5f);

        if (temp < invest)
            invest = temp;

        int cash = GlobalFunc.GetCostZemFromResource(invest);

        if (cash <= 0)
        {
            GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("System", "274"), GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDATE_SM, 0);
            return;
        }

        string text_ask = NTextManager.Instance.GetText("System", "153");
        string temp_str = string.Empty;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref temp_str,
                                    text_ask, "param", invest.ToString("N0"));

        string msg = temp_str;

        string userdata = string.Format("tree,{0},{1},{2}", cash, invest, 50);
        string title_msg = NTextManager.Instance.GetText("System", "67"); // 자원 투자

        NrTSingleton<MessageBox>.Instance.SetCashMessage(on_buy_resource_yes, null, title_msg, msg, cash, userdata, false);
    }

    /// <summary>
    /// Buys all the free tree space. The tree_max clamp only matters if the stock reads negative.
    /// </summary>
    private void OnClickBuyTreeMAX(GameObject sender)
    {
        int tree_max = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.RESOURCE_TREE);
        int invest = 0;

        invest = tree_max - NrTSingleton<CTerritory>.Instance.GetTree();

        if (tree_max < invest)
            invest = tree_max;

        int cash = GlobalFunc.GetCostZemFromResource(invest);

        if (cash <= 0)
        {
            GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("System", "274"), GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDATE_SM, 0);
            return;
        }

        string text_ask = NTextManager.Instance.GetText("System", "153");
        string temp_str = string.Empty;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref temp_str,
                                    text_ask, "param", invest.ToString("N0"));

        string msg = temp_str;

        string userdata = string.Format("tree,{0},{1},{2}", cash, invest, 100);
        string title_msg = NTextManager.Instance.GetText("System", "67"); // 자원 투자

        NrTSingleton<MessageBox>.Instance.SetCashMessage(on_buy_resource_yes, null, title_msg, msg, cash, userdata, false);
    }

    private void OnClickBuyUserItem(GameObject sender)
    {
    }

    /// <summary>
    /// Parses "kind,cost,amount,tag" from a resource handler. "rice" and "tree" pick the resource
    /// type. Any other kind leaves the enum holding -1. int.Parse throws if there are fewer than
    /// four fields or a field is not a number.
    /// </summary>
    private void on_buy_resource_yes(string userdata)
    {
        string[] result = userdata.Split(',');
        GameDef.eResourceType type = (GameDef.eResourceType)(-1);

        if (result[0] == "rice")
        {
            type = GameDef.eResourceType.RESOURCE_RICE;
        }
        else if (result[0] == "tree")
        {
            type = GameDef.eResourceType.RESOURCE_TREE;
        }

        int cash = int.Parse(result[1]);
        int money = int.Parse(result[2]);
        int amount = int.Parse(result[3]);

        // The string's order is swapped here: field 2 (amount) is passed as money, ahead of field
        // 1 (cost) passed as cash.
        NrTSingleton<TerritoryWorker>.Instance.tryToBuyResource(type, money, cash, amount);
    }

    /// <summary>
    /// Refills horses to full capacity with no percentage cap. Example: capacity 40 and 25 held
    /// give invest 15, which GetCostZemFromHorse then prices.
    /// </summary>
    private void OnClickBuyHorse(GameObject sender)
    {
        int horse_max = NrTSingleton<CTerritory>.Instance.GetMaxHorseCapacity();
        int invest = 0;

        invest = horse_max - NrTSingleton<CTerritory>.Instance.get_horse_num();

        int cash = GlobalFunc.GetCostZemFromHorse(invest);

        if (cash <= 0)
        {
           GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("System", "274"), GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDATE_SM, 0);
            return;
        }

        string text_ask = NTextManager.Instance.GetText("System", "207");
        string temp_str = string.Empty;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref temp_str,
                                    text_ask, "param", invest);

        string msg = temp_str;

        // Only cost and count go into userdata, matching the two fields on_buy_horse_yes reads.
        string userdata = string.Format("{0},{1}", cash, invest);

        string title_msg = NTextManager.Instance.GetText("System", "208"); // 기마병 충원

        NrTSingleton<MessageBox>.Instance.SetCashMessage(on_buy_horse_yes, null, title_msg, msg, cash, userdata, false);
    }

    /// <summary>
    /// Reads cost then count, and passes them to tryToBuyHorse with count first.
    /// </summary>
    private void on_buy_horse_yes(string userdata)
    {
        string[] result = userdata.Split(',');
        int cash = int.Parse(result[0]);
        int amount = int.Parse(result[1]);

        NrTSingleton<TerritoryWorker>.Instance.tryToBuyHorse(amount, cash);
    }

    private void on_buy_item_yes(string userdata)
    {

    }

    /// <summary>
    /// Offers to finish the selected building at once. The price comes from the seconds left until
    /// completion on the server clock. userdata carries the building index and that price.
    /// </summary>
    private void OnClickBuildComplete(GameObject sender)
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);

        // Nothing happens if the territory has no building at the selected index.
        if (building == null)
            return;

        int cash = GlobalFunc.GetCostZemFromBuild(building.GetCompleteTime() - PublicMethod.GetServerCurTime(), true);

        string userdata = string.Format("{0},{1}", NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX, cash);

        string msg = string.Empty;

        // Tree buildings get system text 270; all others get 271.
        if ( building.IsTree() )
            msg = NTextManager.Instance.GetText("System", "270");
        else
            msg = NTextManager.Instance.GetText("System", "271");

        string title = NTextManager.Instance.GetText("Interface", "776"); // 건물 건설 완료

        NrTSingleton<MessageBox>.Instance.SetCashMessage(on_build_complete_yes, null, title, msg, cash, userdata, false);

        // During the tutorial, the close button of the cash box is turned off right after the box
        // is set up.
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            NrTSingleton<MessageBox>.Instance.ActiveCloseButton( MessageBox.Type.MESSAGEBOX_CASH, false );
        }

        // The tutorial check repeats here; in that case the running scenario quest label is closed
        // too.
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
			UIFormManager.Instance.CloseUIForm<QuestLabelDlg>(string.Empty); // 현재 진행 시나리오 퀘스트 창을 닫는다.

        // 건물짓기 quest 때 발생한 helper mesage 도 지운다.
        UIFormManager.Instance.CloseUIForm<BuildSelectDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>(string.Empty);
    }
    
    /// <summary>
    /// The index is read with int.Parse and then widened to long, so only values in int range
    /// parse. The building is looked up again at confirm time and passed with the cost to
    /// tryToFinishBuild.
    /// </summary>
    private void on_build_complete_yes(string userdata)
    {
        string[] result = userdata.Split(',');
        long build_idx = int.Parse(result[0]);
        int cash = int.Parse(result[1]);

        NrTSingleton<TerritoryWorker>.Instance.tryToFinishBuild(NrTSingleton<CTerritory>.Instance.GetBuilding(build_idx), cash);

        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);

        if (building == null)
            return;
    }

    public static void SetType(eType _type)
    {
    }

    /// <summary>
    /// Offers to speed up a general's treatment. The unit id comes from the clicked UIButtonEx's
    /// data. The handler returns if the group is missing or its finish time has passed; with
    /// exactly 0 seconds left, it still opens the box.
    /// </summary>
    private void OnClickGeneralReuse(GameObject sender)
    {
        UIButtonEx button_general = sender.GetComponent<UIButtonEx>();
        int unit_id = (int)button_general.data;
		
		CTerritoryUnitGroup ugd = NrTSingleton<CTerritory>.Instance.GetUnitGroup( unit_id );
		
		if( ugd == null )
			return;
		
		long finish_time = ugd.GetTreatmentCompleteSec();		
		long dif_time = finish_time - PublicMethod.GetServerCurTime();
		
		if( dif_time < 0 )
			return;
			
		int cash = GlobalFunc.get_gold_from_generaltreat( dif_time );

        // Only the unit id goes into userdata; the price goes to the message box alone.
        string userdata = string.Format("{0}", unit_id);

        string title = NTextManager.Instance.GetText("System", "219"); // 장수 치료

        NrTSingleton<MessageBox>.Instance.SetCashMessage(on_general_treat_yes, null, title, NTextManager.Instance.GetText("System", "354"), cash, userdata, true);
    }

    /// <summary>
    /// The cost is not forwarded; tryToTreatGeneral gets only the unit id.
    /// </summary>
    private void on_general_treat_yes( string userdata )
    {
        string[] result = userdata.Split(',');
        int unit_kind = int.Parse(result[0]);

        NrTSingleton<TerritoryWorker>.Instance.tryToTreatGeneral(unit_kind);
    }

    /// <summary>
    /// Expects "days,cost", as written by onclickprotectNday.
    /// </summary>
    private void on_buy_protecttime_yes(string userdata)
    {
        string[] result = userdata.Split(',');
        int protectday = int.Parse(result[0]);
        int cash = int.Parse(result[1]);

        NrTSingleton<TerritoryWorker>.Instance.tryToBuyProtectTime(protectday, cash);
    }

    /// <summary>
    /// Only the first field, the pack id, is read. Players below master level 100 see notify text
    /// 308 and no purchase starts. Otherwise BillingManager starts the purchase as BT_SELF.
    /// </summary>
    private void on_buy_cash_yes(string userdata)
    {
        string[] result = userdata.Split(',');
        int cashpackid = int.Parse(result[0]);

		if( NrTSingleton<CUser>.Instance.MasterLevel < 100 )
		{
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("Notify", 308), GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDATE_SM, 0);
			return;
		}
		
        BillingManager.Instance.PurchaseItem(cashpackid, BillingManager.eBillingType.BT_SELF);
    }

    /// <summary>
    /// Shared by the four protection buttons. The day count keys the protection table, and the
    /// table entry supplies the cash cost. If the table has no entry for that count, the click does
    /// nothing. This uses a plain TYPE1 message box, not the cash box.
    /// </summary>
    private void onclickprotectNday(GameObject sender, int days)
    {
        NrTableProtectInfo info = NrTSingleton<TableProtect>.Instance.Get(days);
        if (info == null)
            return;

        int cash = info.cost_cash;
        string userdata = string.Format("{0},{1}", days, cash);

        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_buy_protecttime_yes, null, NTextManager.Instance.GetText("System", "356"), NTextManager.Instance.GetText("System", "355"), userdata);
    }

    private void OnClickProtect3Day(GameObject sender)
    {
        onclickprotectNday(sender, 3);
    }

    private void OnClickProtect7Day(GameObject sender)
    {
        onclickprotectNday(sender, 7);
    }

    private void OnClickProtect15Day(GameObject sender)
    {
        onclickprotectNday(sender, 15);
    }

    private void OnClickProtect30Day(GameObject sender)
    {
        onclickprotectNday(sender, 30);
    }

    /// <summary>
    /// Opens the BuildSelect_New6 dialog under "UI Root (2D)" and ticks a checkbox in it if it
    /// opened. It then closes the unit-making, upgrade and main dialogs.
    /// </summary>
    private void OnClickBuyCash(GameObject sender)
    {
        BuildSelectDlg buildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != buildSelectDlg)
        {
            buildSelectDlg.SetChecbox("Tresure");
        }

        UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<MainDlg>(string.Empty);
    }

    /// <summary>
    /// Each cash pack button writes a fixed pack id followed by two more numbers. Only the id is
    /// read by on_buy_cash_yes.
    /// </summary>
    private void OnClickBuyCash04900(GameObject sender)
    {
        string userdata = string.Format("{0},{1},{2}", 1, 500, 5500);
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_buy_cash_yes, null, NTextManager.Instance.GetText("System", "357"), NTextManager.Instance.GetText("System", "358"), userdata);
    }

    private void OnClickBuyCash09900(GameObject sender)
    {
        string userdata = string.Format("{0},{1},{2}", 2, 3300, 33000);
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_buy_cash_yes, null, NTextManager.Instance.GetText("System", "357"), NTextManager.Instance.GetText("System", "358"), userdata);
    }

    private void OnClickBuyCash19900(GameObject sender)
    {
        string userdata = string.Format("{0},{1},{2}", 3, 5700, 55000);
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_buy_cash_yes, null, NTextManager.Instance.GetText("System", "357"), NTextManager.Instance.GetText("System", "358"), userdata);
    }

    /// <summary>
    /// Same dialog switch as OnClickBuyCash.
    /// </summary>
    private void OnClickBuyRice(GameObject sender)
    {
        BuildSelectDlg buildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != buildSelectDlg)
        {
            buildSelectDlg.SetChecbox("Treasure");
        }

        UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<MainDlg>(string.Empty);
    }

    /// <summary>
    /// Same dialog switch as OnClickBuyRice.
    /// </summary>
    private void OnClickBuyTree(GameObject sender)
    {
        BuildSelectDlg buildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != buildSelectDlg)
        {
            buildSelectDlg.SetChecbox("Treasure");
        }

        UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<MainDlg>(string.Empty);
    }

    /// <summary>
    /// Prices instant completion from ItemMake's remaining work time. It passes false to
    /// GetCostZemFromBuild, where the building path passes true.
    /// </summary>
    private void OnClickMakeItemComplete(GameObject sender)
    {
        UITool.ClosePanel(sender);

        int cash = GlobalFunc.GetCostZemFromBuild(NrTSingleton<ItemMake>.Instance.GetWorkRemainTime(), false);

        string userdata = string.Format("{0}", cash);

        string title = NTextManager.Instance.GetText("Interface", "776"); // 건물 건설 완료

        NrTSingleton<MessageBox>.Instance.SetCashMessage(on_makeitem_complete_yes, null, title, NTextManager.Instance.GetText("System", "359"), cash, userdata, false);
    }

    /// <summary>
    /// Parses the first userdata field and passes it to tryToFinishItemMake as regist_idx.
    /// </summary>
    private void on_makeitem_complete_yes(string userdata)
    {
        string[] result = userdata.Split(',');

        int regist_idx = int.Parse(result[0]);

        NrTSingleton<TerritoryWorker>.Instance.tryToFinishItemMake( regist_idx );
    }

    /// <summary>
    /// Public button version of the same dialog switch.
    /// </summary>
    public void OnClickBuyRice()
    {
        BuildSelectDlg buildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != buildSelectDlg)
        {
            buildSelectDlg.SetChecbox("Treasure");
        }

        UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<MainDlg>(string.Empty);
    }

    public void OnClickBuyTree()
    {
    }

    public void OnClickBuyCash()
    {
        BuildSelectDlg buildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != buildSelectDlg)
        {
            buildSelectDlg.SetChecbox("Treasure");
        }

        UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<MainDlg>(string.Empty);
    }

    public void OnClickBuyUserItem()
    {
        // These parameterless public methods serve as button events. Each resolves the sender from
        // UIButton.current and delegates to the private overload.
        GameObject sender = UIButton.current.gameObject;
        OnClickBuyUserItem(sender);
    }

    public void OnClickBuyRice10()
    {
        GameObject sender = UIButton.current.gameObject;
        OnClickBuyRice10( sender );
    }

    public void OnClickBuyRice50()
    {
        GameObject sender = UIButton.current.gameObject;
        OnClickBuyRice50( sender );
    }

    public void OnClickBuyRiceMAX()
    {
        GameObject sender = UIButton.current.gameObject;
        OnClickBuyRiceMAX( sender );
    }

    /// <summary>
    /// The public name has no leading zero, while the private OnClickBuyCash04900 it calls does.
    /// </summary>
    public void OnClickBuyCash4900()
    {
        GameObject sender = UIButton.current.gameObject;
        OnClickBuyCash04900( sender );
    }

    public void OnClickBuyCash9900()
    {
        GameObject sender = UIButton.current.gameObject;
        OnClickBuyCash09900( sender );
    }

    public void OnClickBuyCash19900()
    {
        GameObject sender = UIButton.current.gameObject;
        OnClickBuyCash19900( sender );
    }

    public void OnClickProtect3Day()
    {
        GameObject sender = UIButton.current.gameObject;
        OnClickProtect3Day( sender );
    }

    public void OnClickProtect7Day()
    {
        GameObject sender = UIButton.current.gameObject;
        OnClickProtect7Day( sender );
    }

    public void OnClickProtect15Day()
    {
        GameObject sender = UIButton.current.gameObject;
        OnClickProtect15Day( sender );
    }

    public void OnClickProtect30Day()
    {
        GameObject sender = UIButton.current.gameObject;
        OnClickProtect30Day( sender );
    }

    public void OnClickMakeUnitComplete()
    {
    }

    public void OnClickGeneralReuse()
    {
        GameObject sender = UIButton.current.gameObject;
        OnClickGeneralReuse(sender);
    }

    /// <summary>
    /// Hires the general whose id is in the clicked button's data; the cast requires the current
    /// button to be a UIButtonEx. Units with DISPOSABLE at or below zero go through CanBuyGeneral
    /// and a message filled with name, reward count and required level. Other units take the
    /// disposable path with its own cap check. Both paths pass only the unit id as userdata.
    /// </summary>
    public void OnClickBuyGeneral()
    {
        UIButtonEx button = (UIButtonEx)UIButton.current;

		int unit_id = (int)button.data;

        BaseTable.NrUnitInfo b_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit_id, BaseTable.NrUnitInfoType.ID);

        if (b_info == null)
            return;

        if (b_info.DISPOSABLE <= 0)
        {
            // The voice clip path is built from the unit's Code. It plays before the eligibility
            // check, so it sounds even when the purchase is refused.
            AudioManager.Instance.PlayUI(button.gameObject, "CHAR/" + b_info.Code + "_vox_choice_01", AudioManager.ePlayType.FORCE);

            bool reserve = false;
            bool able = false;
            if (NrTSingleton<CTerritory>.Instance.CanBuyGeneral(unit_id, out reserve, out able, true) == false)
            {
                // When buying is not allowed, text 353 appears only if reserve came back true;
                // otherwise the click ends silently.
                if (reserve == true)
                {
                    GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("System", "353"), GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDATE_SM, 0);
                }

                return;
            }

            string title = NTextManager.Instance.GetText("Interface", "178"); // 장수 구입

            int quest_reward_count = 0;
            int quest_need_lv = 0;
            NrTSingleton<CTerritory>.Instance.GetQuestRewardGeneralInfo(unit_id, ref quest_reward_count, ref quest_need_lv);

            string msg = NTextManager.Instance.GetText("Interface", "172");
            string msg1 = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg1, msg, "param1", b_info.Name, "param2", quest_reward_count, "parma3", quest_need_lv);


            int cash = b_info.BuyCash;
            string userdata = string.Format("{0}", unit_id);

            NrTSingleton<MessageBox>.Instance.SetCashMessage(on_general_buy_yes, null, title, msg1, cash, userdata, false);
        }
        else
        {
            // The disposable path refuses, with notify text 353, when isDisposableGeneralMax
            // called with 1030 returns true.
            if (NrTSingleton<CTerritory>.Instance.isDisposableGeneralMax(1030) == true)
            {
                GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("Notify", "353"), GameDef.eSYSTEM_MESSAGE_TYPE.IMMEDATE_SM, 0);
                return;
            }

            string title = NTextManager.Instance.GetText("Interface", "178"); // 장수 구입

            string msg = NTextManager.Instance.GetText("Interface", "2253");

            string userdata = string.Format("{0}", unit_id);

            NrTSingleton<MessageBox>.Instance.SetCashMessage(on_disposable_general_buy_yes, null, title, msg, b_info.BuyCash, userdata, false);
        }
	}

    /// <summary>
    /// Confirm callback for the regular path: parses the unit id and asks tryToBuyGeneral.
    /// </summary>
    private void on_general_buy_yes( string userdata )
    {
		string[] result = userdata.Split(',');
		int unit_id = int.Parse( result[0] );
		
		NrTSingleton<TerritoryWorker>.Instance.tryToBuyGeneral( unit_id );
	}

    /// <summary>
    /// Confirm callback for the disposable path: parses the unit id and asks
    /// tryToBuyDisposableGeneral.
    /// </summary>
    private void on_disposable_general_buy_yes(string userdata)
    {
        string[] result = userdata.Split(',');
        int unit_id = int.Parse(result[0]);

        NrTSingleton<TerritoryWorker>.Instance.tryToBuyDisposableGeneral(unit_id);
    }
}
