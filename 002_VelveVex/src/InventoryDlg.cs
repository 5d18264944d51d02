/*
 * Drives the inventory panel. MakeUI finds the panel's fixed set of item slot widgets and the
 * detail area once and stores them. UpdateUI fills each slot from the item table's kind list,
 * using the player's level and count for each kind. OnItemChecked fills the detail area for one
 * kind. Initialize must run before OpenUI or UpdateUI, since both read the references held in
 * uiinfo. The private helpers turn a use type, power values and a recipe into display text.
 */
using System.Collections.Generic;
using System.Text;
using BaseTable;
using ValtaNix;
using UnityEngine;

public class InventoryDlg : NrTSingleton<InventoryDlg>
{
    /// <summary>
    /// Holds every widget reference found by MakeUI; all other methods read through it, so they
    /// depend on MakeUI having run.
    /// </summary>
    private UIInfo uiinfo = new UIInfo();

    private InventoryDlg()
    {
    }

    public bool Initialize()
    {
        MakeUI();
        return true;
    }

    private void MakeUI()
    {
        uiinfo.panel = UITool.GetPanel("ItemStorage_Inventory");

        uiinfo.lb_level = UITool.GetControl<UILabel>(uiinfo.panel, "LabelInvenLimit");

        Transform grid_parent = NkUtil.GetChildNoRecursive(uiinfo.panel.transform, "ItemPanel");
        // Slots are found by name with a 1-based suffix, so slot index 0 maps to ItemButton120_1
        // and slot 13 to ItemButton120_14.
        for (int i = 0; i < UIInfo.MAX_ITEM_NUM; ++i)
        {
            uiinfo.ItemButtons[i] = new UIInfo.ItemButton();
            // btn is declared inside the loop, so each toggle handler below captures its own
            // button and reads that button's data when it fires, not when it is bound.
            UIButtonEx btn = UITool.GetControl<UIButtonEx>(grid_parent.gameObject, string.Format("ItemButton120_{0}", i + 1));
            uiinfo.ItemButtons[i].btn_button = btn;
            uiinfo.ItemButtons[i].cb_button = btn.GetComponent<UIToggle>();
            // An item checked, by a tap or by OpenUI, shows its details.
            UIForm.BindEvent(uiinfo.ItemButtons[i].cb_button, () => { if (UIToggle.current.value) OnItemChecked((int)btn.data); });
            uiinfo.ItemButtons[i].lb_count = UITool.GetControl<UILabel>(btn.gameObject, "Label_count");
            uiinfo.ItemButtons[i].lb_level = UITool.GetControl<UILabel>(btn.gameObject, "Label_level");
            uiinfo.ItemButtons[i].spr_Icon = UITool.GetControl<UISprite>(btn.gameObject, "Sprite_item");
            uiinfo.ItemButtons[i].lb_name = UITool.GetControl<UILabel>(btn.gameObject, "Label_Name");
            uiinfo.ItemButtons[i].spr_requirelevel = UITool.GetControl<UISprite>(btn.gameObject, "Sprite_RequireLevel");
            uiinfo.ItemButtons[i].lb_requirelevel = UITool.GetControl<UILabel>(btn.gameObject, "Label_RequireLevel");
        }

        Transform itemInfo = NkUtil.GetChildNoRecursive(uiinfo.panel.transform, "ItemInfo");
        uiinfo.iteminfo.lb_level = UITool.GetControl<UILabel>(itemInfo.gameObject, "Label_Level");
        uiinfo.iteminfo.lb_count = UITool.GetControl<UILabel>(itemInfo.gameObject, "Label_count");
        uiinfo.iteminfo.spr_Icon = UITool.GetControl<UISprite>(itemInfo.gameObject, "SlicedSprite_item");
        uiinfo.iteminfo.lb_cooltime = UITool.GetControl<UILabel>(itemInfo.gameObject, "Label_CoolTime");
        uiinfo.iteminfo.lb_explain = UITool.GetControl<UILabel>(itemInfo.gameObject, "Label_Explain");
        uiinfo.iteminfo.lb_type = UITool.GetControl<UILabel>(itemInfo.gameObject, "Label_Type");
        uiinfo.iteminfo.lb_power = UITool.GetControl<UILabel>(itemInfo.gameObject, "Label_Power");
        uiinfo.iteminfo.lb_cost = UITool.GetControl<UILabel>(itemInfo.gameObject, "Label_Cost");

        UIForm.BindEvent(UITool.GetControl<UIButtonEx>(uiinfo.panel, "Button_Close"), () => UITool.ClosePanel(uiinfo.panel));
    }

    public void OpenUI()
    {
        UITool.OpenPanel(uiinfo.panel);
        // UpdateUI must run before the check below: checking the toggle fires OnItemChecked with
        // the first button's data, which UpdateUI sets to the first item kind.
        UpdateUI();
        uiinfo.ItemButtons[0].cb_button.value = true;
    }

    public void UpdateUI()
    {
        List<int> kinds = NrTSingleton<TableItem>.Instance.GetItemKinds();
        int inventory_level = 0;
        // The level label shows the level of territory building 23, or Lv.0 when that building is
        // not found.
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(23);
        if (building != null)
        {
            inventory_level = building.level;
        }
        uiinfo.lb_level.text = string.Format("Lv.{0}", inventory_level);

        for (int i = 0; i < UIInfo.MAX_ITEM_NUM; ++i)
        {
            UIInfo.ItemButton itembutton = uiinfo.ItemButtons[i];
            // Slots past the number of kinds are hidden; with 10 kinds, slots 10 to 13 are hidden.
            if (i >= kinds.Count)
            {
                itembutton.btn_button.gameObject.SetActive(false);
                continue;
            }

            int itemkind = kinds[i];
            // The level comes from the inventory, so the table row, name and icon follow the
            // player's current level of the item.
            int itemlevel = NrTSingleton<Inventory>.Instance.GetItemLevel(itemkind);
            int count = NrTSingleton<Inventory>.Instance.GetItemNum(itemkind, 1);

            NrItemInfo itemInfo = NrTSingleton<TableItem>.Instance.Get(itemkind, itemlevel);

            itembutton.lb_requirelevel.gameObject.SetActive(false);
            itembutton.spr_requirelevel.gameObject.SetActive(false);
            itembutton.lb_name.text = itemInfo.ITEM_NAME;
            itembutton.lb_count.text = string.Format("{0:N0}", count);
            itembutton.lb_level.text = string.Format("Lv.{0}", itemInfo.ITEM_LV);
            // The kind stored here is what the slot's toggle handler passes to OnItemChecked.
            itembutton.btn_button.data = itemkind;
            itembutton.spr_Icon.spriteName = itemInfo.ITEM_IMAGE;
        }
    }

    public class UIInfo
    {
        public UIPanel panel;
        public UILabel lb_level;
        public ItemButton[] ItemButtons = new ItemButton[MAX_ITEM_NUM];
        public ItemInfo iteminfo = new ItemInfo();

        public class ItemButton
        {
            public UIToggle cb_button;
            public UIButtonEx btn_button;
            public UILabel lb_count;
            public UILabel lb_level;
            public UISprite spr_Icon;
            public UILabel lb_name;
            public UISprite spr_requirelevel;
            public UILabel lb_requirelevel;
        }

        public class ItemInfo
        {
            public UILabel lb_cooltime;
            public UILabel lb_cost;
            public UILabel lb_count;
            public UILabel lb_level;
            public UISprite spr_Icon;
            public UILabel lb_explain;
            public UILabel lb_power;
            public UILabel lb_type;
        }

        /// <summary>
        /// Sizes ItemButtons and bounds the slot loops in MakeUI and UpdateUI, so the panel layout
        /// must hold this many named slot buttons.
        /// </summary>
        public static int MAX_ITEM_NUM = 14;
    }

    /// <summary>
    /// Fills the detail area for one item kind, using the same level lookup as UpdateUI so the slot
    /// and its details agree. The cooldown line shows the territory's siege item use time, which
    /// does not depend on the kind.
    /// </summary>
    public void OnItemChecked(int kind)
    {
        int level = NrTSingleton<Inventory>.Instance.GetItemLevel(kind);
        NrItemInfo item_info = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind, level);

        int count = NrTSingleton<Inventory>.Instance.GetItemNum(kind, 1);

        uiinfo.iteminfo.lb_level.text = string.Format("Lv.{0}", item_info.ITEM_LV);
        uiinfo.iteminfo.lb_count.text = string.Format("{0:N0}", count);
        uiinfo.iteminfo.spr_Icon.spriteName = item_info.ITEM_IMAGE;
        uiinfo.iteminfo.lb_cooltime.text = GlobalFunc.Get_TextMsg("system", 80, "param", string.Format("{0}", NrTSingleton<CTerritory>.Instance.GetSiegeItemUseTime()));
        uiinfo.iteminfo.lb_explain.text = item_info.EXPLAIN;
        uiinfo.iteminfo.lb_type.text = itemusetype2string(item_info.USE_TYPE);
        uiinfo.iteminfo.lb_power.text = itempower2string(item_info.ATTACKPOWER, item_info.HEALPOWER);

        uiinfo.iteminfo.lb_cost.text = itemcost2string(item_info.Recipe);
    }

    private string itemusetype2string(string itemusetype)
    {
        // Matches are exact and case-sensitive; any other use type, null included, yields an empty
        // string.
        if (itemusetype == "MATERIAL")
        {
            return NTextManager.Instance.GetText("interface", 2187);
        }
        else if (itemusetype == "DragAndDrop")
        {
            return NTextManager.Instance.GetText("interface", 2188);
        }
        else if (itemusetype == "AUTOUSE")
        {
            return NTextManager.Instance.GetText("interface", 2189);
        }

        return string.Empty;
    }

    private string itempower2string(float attackpower, float healpower)
    {
        // Attack power wins when both values are positive; when neither is above zero the label is
        // emptied.
        if (attackpower > 0.0f)
        {
            return GlobalFunc.Get_TextMsg("system", 230, "param", string.Format("{0}", attackpower));
        }
        else if (healpower > 0.0f)
        {
            return GlobalFunc.Get_TextMsg("interface", 2050, "param", string.Format("{0}", healpower)); 
        }

        return string.Empty;
    }

    /// <summary>
    /// Builds one entry per recipe line from the level 1 table row, joined by commas, each as the
    /// item name, the amount and a fixed interface text appended. For two lines needing 5 and 3
    /// this gives the first name with 5 and that text, a comma, then the second name with 3 and
    /// that text.
    /// </summary>
    private string itemcost2string(List<NrRecipeItemInfo> recipe)
    {
        StringBuilder sb = new StringBuilder();
        string repair = ValtaNix.NTextManager.Instance.GetText("interface", 2190);
        for(int i = 0; i < recipe.Count; ++i)
        {
            NrRecipeItemInfo cost = recipe[i];
            if(i >= 1)
            {
                sb.AppendFormat(", ");
            }
            NrItemInfo cost_info = NrTSingleton<TableItem>.Instance.Get(cost.ItemKind, 1);
            // Rows missing from the table are logged and skipped, so their cost does not appear.
            if(null == cost_info)
            {
                NDebug.LogError("error item. kind:{0}", cost.ItemKind);
                continue;
            }
            
            sb.AppendFormat("{0} {1}{2}", cost_info.ITEM_NAME, cost.ItemNum, repair);
        }
        return sb.ToString();
    }
}
