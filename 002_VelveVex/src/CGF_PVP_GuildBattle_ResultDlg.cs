/*
 * Fills one row of a guild battle result list like the participant row, and also shows the change
 * in guild LP and a badge for the top three ranks. BindControls, run from the base Awake, collects
 * the row's controls into a PVP_GuildBattle_User_Result_UI. SetGridData reads the result entry
 * from obj[1] and first settles the badge or background, then writes rank, grade icon, name and LP
 * change. Top-three rows hide both backgrounds, so the own-row highlight appears only on rows
 * ranked below them.
 */
using UnityEngine;
using PROTOCOL.COMMON;

public class CGF_PVP_GuildBattle_ResultDlg : CustomGridFunction 
{
    class PVP_GuildBattle_User_Result_UI
    {
        public UILabel Label_Index;
        public UISprite Sprite_UserPot;
        public UISprite Sprite_Grade;
        public UILabel Label_UserName;
        public UILabel Label_GuildUpdateLP;
        public Transform Trans_Other;
        public Transform Trans_Mine;
        public Transform Trans_Ranking1;
        public Transform Trans_Ranking2;
        public Transform Trans_Ranking3;
        #region 인터페이스 메소드
        public void Set_Label_Index(int a_nIndex)
        {
            // Ranks arrive zero-based and are shown one-based: rank 0 displays as 1, and rank 9 as
            // 10.
            Label_Index.text = string.Format("{0}", a_nIndex +1);
        }
        public void Set_User_Name(char[] a_cUserName)
        {
            Label_UserName.text = TKString.NEWString(a_cUserName);
        }
        public void Set_Update_GuildLp(int a_nUpdate_GuildLP)
        {
            // The LP change is printed as a plain integer, so 1500 shows as 1500 with no grouping
            // separator, and a negative value keeps its minus sign.
            Label_GuildUpdateLP.text = string.Format("{0}", a_nUpdate_GuildLP);
        }
        public void Set_User_Pot(string a_strSpriteName)
        {
            Sprite_UserPot.spriteName = a_strSpriteName;
        }
        public void Set_Grade_Image(int a_nGrade)
        {
            BaseTable.NrPvPMMR mmr_info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(a_nGrade);
            if (mmr_info == null)
            {
                NDebug.LogError("mmr_info is null");
                return;
            }

            // A missing grade entry is logged and leaves the previous sprite name in place.
            Sprite_Grade.spriteName = mmr_info.spritename;

        }
        public void Set_Is_Mine(bool a_bIsMine)
        {
            Trans_Other.gameObject.SetActive(!a_bIsMine);
            Trans_Mine.gameObject.SetActive(a_bIsMine);
        }
        /// <summary>
        /// Returns true and shows the rank's badge for ranks 0 to 2, and false for any higher rank.
        /// Every other badge is hidden, so a reused row keeps none it had before. A negative rank
        /// also returns true, but no badge is shown.
        /// </summary>
        public bool Set_Is_Ranking(int a_nIndex)
        {
            Trans_Ranking1.gameObject.SetActive(false);
            Trans_Ranking2.gameObject.SetActive(false);
            Trans_Ranking3.gameObject.SetActive(false);
            if (a_nIndex > 2)
                return false;

            // From here on both backgrounds are hidden, so for ranks 0 to 2 neither background
            // shows, even on the user's own row.
            Trans_Other.gameObject.SetActive(false);
            Trans_Mine.gameObject.SetActive(false);

            switch (a_nIndex)
            {
                case 0:
                    Trans_Ranking1.gameObject.SetActive(true);
                    break;
                case 1:
                    Trans_Ranking2.gameObject.SetActive(true);
                    break;
                case 2:
                    Trans_Ranking3.gameObject.SetActive(true);
                    break;
            }
            return true;
        }
        #endregion
    }



    PVP_GuildBattle_User_Result_UI m_User_Result_UI;


	public CGF_PVP_GuildBattle_ResultDlg() {
	}


	protected override void BindControls()
    {
        base.BindControls();
        PVP_GuildBattle_User_Result_UI UI = new PVP_GuildBattle_User_Result_UI();
        
        BindControl(base.transform, ref UI.Label_UserName, "Label_UserName");
        BindControl(base.transform, ref UI.Label_Index, "Label_Ranking");
        BindControl(base.transform, ref UI.Sprite_UserPot, "Sprite_Port");
        BindControl(base.transform, ref UI.Sprite_Grade, "Sprite_UserScoreIcon");
        BindControl(base.transform, ref UI.Label_GuildUpdateLP , "Label_Score");
        UI.Trans_Mine = NkUtil.GetChildNoRecursive(base.transform,"Sprite_CellBg_My");
        UI.Trans_Other = NkUtil.GetChildNoRecursive(base.transform, "Sprite_CellBg_Other");
        UI.Trans_Ranking1 = NkUtil.GetChildNoRecursive(base.transform, "Ranking1");
        UI.Trans_Ranking2 = NkUtil.GetChildNoRecursive(base.transform, "Ranking2");
        UI.Trans_Ranking3 = NkUtil.GetChildNoRecursive(base.transform, "Ranking3");

        m_User_Result_UI = UI;
    }

    protected override void BindEvents()
    {
        base.BindEvents();
    }

	public override void SetGridData(object[] obj)
    {
        base.SetGridData(obj);

        PVP_GUILDBATTLE_RESULT_USER_INFO Info = (PVP_GUILDBATTLE_RESULT_USER_INFO)obj[1];

        if (Info == null)
        {
            NDebug.LogError("PVP_GUILDBATTLE_RESULT_USER_INFO data is null");
            return;
        }

        // Set_Is_Ranking must run first, because it resets all three badges. Only when it reports
        // a rank above 2 does the own-row check pick a background; calling Set_Is_Mine for a
        // top-three row would bring back a background it just hid.
        if (!m_User_Result_UI.Set_Is_Ranking(Info.i32GuildBattleRank))
        {
            bool b_Is_Mine = false;
            b_Is_Mine = Info.i64UID == NrTSingleton<CUser>.Instance.UID;
            m_User_Result_UI.Set_Is_Mine(b_Is_Mine);
        }

        // The same zero-based rank drives both the badge and the label, so rank 2 gets the third
        // badge and the label 3.
        m_User_Result_UI.Set_Label_Index(Info.i32GuildBattleRank);
        m_User_Result_UI.Set_Grade_Image(Info.i32Grade);
        m_User_Result_UI.Set_User_Name(Info.NickName);
        m_User_Result_UI.Set_Update_GuildLp(Info.i32UpdateGuildLP);

    }
}
