/*
 * Fills one row of a guild battle participant list. The base Awake runs BindControls, which finds
 * the row's labels, sprites and two background children and keeps them in a
 * PVP_Participate_User_UI. SetGridData then reads the participant from obj[1] and pushes its
 * index, grade icon and name into that holder. It compares the participant's UID with the current
 * user's UID to show either the own-row or the other-row background.
 */
using UnityEngine;
using PROTOCOL.COMMON;

public class CGF_PVP_GuildBattle_ParticipateDlg : CustomGridFunction{
    class PVP_Participate_User_UI
    {
        public UILabel Label_Index;
        public UISprite Sprite_UserPot;
        public UISprite Sprite_Grade;
        public UILabel Label_UserName;
        public Transform Trans_Other;
        public Transform Trans_Mine;

        public void Set_Label_Index(int a_nIndex)
        {
            // The index is shown exactly as received, with no offset added.
            Label_Index.text = string.Format("{0}", a_nIndex);
        }
        public void Set_User_Name(char[] a_cUserName)
        {
            Label_UserName.text = TKString.NEWString(a_cUserName);
        }
        public void Set_User_Pot(string a_strSpriteName)
        {
            Sprite_UserPot.spriteName = a_strSpriteName;
        }
        public void Set_Grade_Image(int a_nGrade)
        {
            // When the grade has no table entry, the error is logged and the sprite keeps whatever
            // name it had, so a reused row can show the previous participant's grade.
            BaseTable.NrPvPMMR mmr_info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(a_nGrade);
            if (mmr_info == null)
            {
                NDebug.LogError("mmr_info is null");
                return;
            }

            Sprite_Grade.spriteName = mmr_info.spritename; 
        }
        public void Set_Is_Mine(bool a_bIsMine)
        {
            // The two backgrounds are switched as a pair, so exactly one of them is active.
            Trans_Other.gameObject.SetActive(!a_bIsMine);
            Trans_Mine.gameObject.SetActive(a_bIsMine);
        }
    }
    PVP_Participate_User_UI m_User_Result_UI;


	public CGF_PVP_GuildBattle_ParticipateDlg() {
	}


	protected override void BindControls()
    {
        base.BindControls();
        PVP_Participate_User_UI UI = new PVP_Participate_User_UI();

        BindControl(base.transform, ref UI.Label_UserName, "Label_UserName");
        BindControl(base.transform, ref UI.Label_Index, "Label_Ranking");
        BindControl(base.transform, ref UI.Sprite_UserPot, "Sprite_Port");
        BindControl(base.transform, ref UI.Sprite_Grade, "Sprite_UserScoreIcon");
        UI.Trans_Mine = NkUtil.GetChildNoRecursive(base.transform,"Sprite_CellBg_My");
        UI.Trans_Other = NkUtil.GetChildNoRecursive(base.transform, "Sprite_CellBg_Other");

        m_User_Result_UI = UI;


    }

	public override void SetGridData(object[] obj)
    {
        base.SetGridData(obj);

        PVP_GUILDBATTLE_JOINUSER_INFO Info = (PVP_GUILDBATTLE_JOINUSER_INFO)obj[1];

        if (Info == null)
        {
            NDebug.LogError("PVP_GUILDBATTLE_JOINUSER_INFO data is null");
            return;
        }
        bool b_Is_Mine = false;
        b_Is_Mine = Info.i64UID == NrTSingleton<CUser>.Instance.UID;

        m_User_Result_UI.Set_Is_Mine(b_Is_Mine);
        m_User_Result_UI.Set_Label_Index(Info.i32Index);
        m_User_Result_UI.Set_Grade_Image(Info.i32Grade);
        m_User_Result_UI.Set_User_Name(Info.NickName);

    }
}
