/// <summary>
/// Extends the generic message box with a price label and a currency icon on the yes button.
/// SetMessge records the amount and the mode, lets the base fill title and text, then calls
/// set_data to format the price. The yes and close handlers each start an optional button delay,
/// close this form and report the choice to the MessageBox singleton.
/// </summary>
public class CashNoticeDlg : MessageBoxDlg
{
    private enum eMODE
    {
        DEFAULT,
        GOLD
    };

    private UILabel lb_cost;
    private UISprite spr_icon;

    private long value;
    private eMODE mode;
    private float m_fButtonDelayTime;

    public CashNoticeDlg()
        : base()
    { }

    public override void BindUIControls()
    {
        base.BindUIControls();
        BindControl(btn_yes.transform, ref lb_cost, "Label_Cost");
        BindControl(btn_yes.transform, ref spr_icon, "Sprite (icon_06Jade)");
    }

    /// <summary>
    /// Replaces the base bindings without calling them, so only yes and close get handlers here; a
    /// Button_No bound by the base class gets none.
    /// </summary>
    public override void BindUIEvents()
    {
        BindEvent(btn_yes, OnClick_Yes);
        BindEvent(btn_close, OnClick_Close);
    }

    public void set_data()
    {        
        if (mode == eMODE.GOLD)
        {
            // The color tag depends on affordability: a value of 500 with 1200 rice gets the first
            // tag, and 1500 gets the second. N0 adds group separators.
            string color = value <= NrTSingleton<CTerritory>.Instance.GetRice() ? "[ffd70f]" : "[ff2000]";
            lb_cost.text = string.Format("{0}{1:N0}", color, value);
            spr_icon.spriteName = "Icon_Rice";
        }
        else
        {
            // A zero amount shows the localized text Interface 2271 instead of a number.
            lb_cost.text = value == 0 ? ValtaNix.NTextManager.Instance.GetText("Interface", "2271") : string.Format("{0:N0}[-]", value);
            spr_icon.spriteName = "Icon_Jade";
        }

   
    }

    public void SetMessge(string title, string contents, long _value, bool isGold = false)
    {        
        mode = isGold == true ? eMODE.GOLD : eMODE.DEFAULT;
        value = _value;

        // Mode and value are stored first because set_data reads them after the base has filled
        // the labels.
        base.SetMessge(title, contents);
        set_data();
    }

    public void SetButtonDelayTime(float fTime)
    {
        m_fButtonDelayTime = fTime;
    }

    public void UpdateCashButton(string cash)
    {
        // The raw text stays only until the next set_data call.
        lb_cost.text = cash;
    }

    public override void OnClick_Yes()
    {
        // The default time of 0 still starts a delay; only a negative time skips it.
        if (m_fButtonDelayTime >= 0)
            ButtonDelayManager.Instance.StartDelay(m_fButtonDelayTime, btn_yes);

        UIFormManager.Inst.CloseUIForm<CashNoticeDlg>();

        NrTSingleton<MessageBox>.Instance.OnYes();
    }

    public override void OnClick_Close()
    {
        if (m_fButtonDelayTime >= 0)
            ButtonDelayManager.Instance.StartDelay(m_fButtonDelayTime, btn_yes);

        // Any pending temporary building is removed before the box closes.
        CTerritoryBuilding temping = NrTSingleton<CTerritory>.Instance.GetTempBuildling();
        if (temping != null)
        {
            NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
        }
        
        UIFormManager.Inst.CloseUIForm<CashNoticeDlg>();

        NrTSingleton<MessageBox>.Instance.OnClose();
    }
}
