/*
 * A store popup that shows one general unit and sends a buy request for it. SetKind must be called
 * before Open, because Open and both buy handlers read m_i32Kind. Open reads four tables in order:
 * unit info, PvP basic info for the portrait, magic info for the first skill, and store-general
 * info for the prices. It fills the widgets as it goes. When a lookup fails, Open logs an error
 * and returns, so every widget after that point keeps its previous contents. The buy buttons send
 * GS_GENERAL_BUY_REQ with the stored kind and a buy type (CASH or HONOR). They do not close the
 * dialog themselves.
 */
using UnityEngine;
using PROTOCOL.GAME;


public class StoreSelectedGeneralDlg : UIForm
{
    /// <summary>
    /// Form name under which this dialog is registered.
    /// </summary>
    public static string FORM_NAME = "Store_SelectedGeneral";

    /// <summary>
    /// Unit kind set by SetKind. It is 0 until SetKind is called.
    /// </summary>
    int m_i32Kind;

    UIFilledSprite m_SpritePort;
    UISprite m_SpriteSkillIcon;
    UILabel m_LabelTitleName;
    UILabel m_LabelSkillName;
    UILabel m_LabelBonusText;
    UILabel m_LabelExploitNum;
    UILabel m_LabelCashNum;
    UILabel m_LabelLvNum;
    UILabel m_LabelPowerNum;
    UILabel m_LabelHPNum;

    UIButtonEx m_BtnExploit;
    UIButtonEx m_BtnCash;
    UIButtonEx m_BtnClose;

    #region UnityFunc

    public override void BindUIControls()
    {
        base.BindUIControls();
        // Transform.Find returns null when the path is absent, so the prefab must contain every
        // path listed here. Otherwise the chained GetComponent call throws during binding.
        m_SpritePort = UIObject.transform.Find("Sprite_Port").GetComponent<UIFilledSprite>();
        m_SpriteSkillIcon = UIObject.transform.Find("Stat/Skill/Sprite_SkillIcon").GetComponent<UISprite>();
        m_LabelTitleName = UIObject.transform.Find("Win/Label_Title").GetComponent<UILabel>();
        m_LabelSkillName = UIObject.transform.Find("Stat/Skill/Label_SkillText").GetComponent<UILabel>();
        m_LabelBonusText = UIObject.transform.Find("Bonus/Label").GetComponent<UILabel>();
        m_LabelExploitNum = UIObject.transform.Find("Button_Exploit/Exploit/Label_Exploit").GetComponent<UILabel>();
        m_LabelCashNum = UIObject.transform.Find("Button_Cash/Cash/Label_Cash").GetComponent<UILabel>();
        m_LabelLvNum = UIObject.transform.Find("Stat/Grid_Stat/1/Label_LvNum").GetComponent<UILabel>();
        m_LabelPowerNum = UIObject.transform.Find("Stat/Grid_Stat/2/Label_PowerNum").GetComponent<UILabel>();
        m_LabelHPNum = UIObject.transform.Find("Stat/Grid_Stat/3/Label_HPNum").GetComponent<UILabel>();

        m_BtnClose = UIObject.transform.Find("Win/CloseButton").GetComponent<UIButtonEx>();
        m_BtnCash = UIObject.transform.Find("Button_Cash").GetComponent<UIButtonEx>();
        m_BtnExploit = UIObject.transform.Find("Button_Exploit").GetComponent<UIButtonEx>();
    }

    public override void BindUIEvents()
    {
        base.BindUIEvents();
        BindEvent(m_BtnClose, Close);
        BindEvent(m_BtnCash, OnClickCash);
        BindEvent(m_BtnExploit, OnClickExploit);
    }
    #endregion

    #region Get/Set

    public void SetKind(int i32Kind)
    {
        m_i32Kind = i32Kind;
    }

    #endregion

    #region Event

    public override void Open()
    {
        base.Open();

        // The lookup passes a fixed 1 as its second argument, which matches the "1" written into
        // the level label below.
        BaseTable.NrUnitInfo NrUnit = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(m_i32Kind, 1, BaseTable.NrUnitInfoType.GENERAL_ATK_MAGIC);
        if (null == NrUnit)
        {
            Debug.LogError(string.Format("UnitInfo Not Find : {0}", m_i32Kind));
            return;
        }

        string DescText = string.Empty;
        string Title = ValtaNix.NTextManager.Instance.GetText("interface", "1424");
        string Name = ValtaNix.NTextManager.Instance.GetText(NrUnit.NameLangType, NrUnit.NameLangIDX);
        // param1 receives the unit's localized name and param2 receives the literal 1.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref DescText, Title, "param1", Name, "param2", 1);
        m_LabelTitleName.text = DescText;


        BaseTable.NrPvpUnitBasicInfo bInfo = NrTSingleton<BaseTable.TablePvpUnitBasicInfo>.Instance.Get(m_i32Kind);
        if (null == bInfo)
        {
            Debug.LogError(string.Format("UnitBasicInfo Not Find : {0}", m_i32Kind));
            return;
        }

        // For example, m_strPot_Image "Portrait/Gen_01" loads "ArtResources/UI/Portrait/Gen_01",
        // and the sprite name becomes "Gen_01". If the object or its atlas is missing, the
        // portrait is left unchanged and Open continues.
        string ImagePath = string.Format("ArtResources/UI/{0}", bInfo.m_strPot_Image);
        GameObject go = TsLoaderManager.Instance.Load_Object(ImagePath, TsLoadRequest.LoadType.None);
        if (go != null)
        {
            UIAtlas atlas = go.GetComponent<UIAtlas>();
            if (atlas != null)
            {
                m_SpritePort.atlas = atlas;
                ImagePath = System.IO.Path.GetFileName(bInfo.m_strPot_Image);
                m_SpritePort.spriteName = ImagePath;
            }
        }

        // Only the unit's first general skill is shown, looked up with the PVE battle type.
        BaseTable.NrMagicInfo SkillInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(NrUnit.GeneralSkill1, GameDef.eBattleType.PVE);
        if (SkillInfo == null)
        {
            Debug.LogError(string.Format("MagicInfo Not Find : {0}", NrUnit.GeneralSkill1));
            return;
        }
        m_SpriteSkillIcon.spriteName = SkillInfo.MAGIC_IMAGE;
        m_LabelSkillName.text = ValtaNix.NTextManager.Instance.GetText(SkillInfo.NAME_LANG_TYPE, SkillInfo.NAME_LANG_IDX);
        m_LabelLvNum.text = string.Format("{0}", 1);
        m_LabelPowerNum.text = NrUnit.AttackPower.ToString();
        m_LabelHPNum.text = NrUnit.HP.ToString();

        NrStoreGeneral NrGeneral = NrTSingleton<TableStoreGeneral>.Instance.Get(m_i32Kind);
        if (null == NrGeneral)
        {
            Debug.LogError(string.Format("NrStoreGeneral Not Find : {0}", m_i32Kind));
            return;
        }
        string BonusText = ValtaNix.NTextManager.Instance.GetText("Interface", (int)POPUP_TEXT_ENUM.POPUP_2261);
        string BonusExploit = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref BonusExploit, BonusText, "param", NrGeneral.BONUS_EXPLOIT);
        m_LabelBonusText.text = BonusExploit;
        // The "n0" format adds group separators and no decimals. For example, 12345 becomes
        // "12,345" under a culture that uses commas.
        m_LabelExploitNum.text = NrGeneral.NEED_EXPLOIT.ToString("n0");
        m_LabelCashNum.text = NrGeneral.NEED_CASH.ToString("n0");

        // A button is shown only for a positive price. NEED_EXPLOIT = 0 hides the exploit button,
        // so that currency cannot be chosen.
        m_BtnExploit.gameObject.SetActive(NrGeneral.NEED_EXPLOIT > 0);
        m_BtnCash.gameObject.SetActive(NrGeneral.NEED_CASH > 0);
    }

    void OnClickCash()
    {
        GS_GENERAL_BUY_REQ PktData = new GS_GENERAL_BUY_REQ();
        PktData.GeneralKind = m_i32Kind;
        // The cash button sends buy type CASH. The server's reply is handled elsewhere.
        PktData.byType = (byte)NrStoreGeneral.GENERAL_BUY_TYPE.CASH;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GENERAL_BUY_REQ, PktData);
    }

    void OnClickExploit()
    {
        GS_GENERAL_BUY_REQ PktData = new GS_GENERAL_BUY_REQ();
        PktData.GeneralKind = m_i32Kind;
        // The exploit button maps to buy type HONOR and otherwise sends the same packet as the
        // cash button.
        PktData.byType = (byte)NrStoreGeneral.GENERAL_BUY_TYPE.HONOR;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GENERAL_BUY_REQ, PktData);
    }
    #endregion
}
