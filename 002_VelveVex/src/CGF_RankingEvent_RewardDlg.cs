/*
 * Fills one row of a ranking event reward table: a rank or rank range and up to three rewards, one
 * per fixed slot. BindControls binds the rank label and the REWARD_MAX_CNT slot pairs by numbered
 * child name. SetGridData reads an NrRankingEventReward_Ranking from obj[1] and writes the rank
 * text and each slot's icon and amount.
 */
using UnityEngine;

public class CGF_RankingEvent_RewardDlg : CustomGridFunction
{
    public const int REWARD_MAX_CNT = 3;
    public struct tRewardInfo
    {
        public UISprite SpriteImage;
        public UILabel LabelNum;
    }

    UILabel m_Label_Rank;
    /// <summary>
    /// Slot 0 holds cash, slot 1 gold and slot 2 PvP points, as assigned in SetGridData.
    /// </summary>
    tRewardInfo[] m_RewardInfo = new tRewardInfo[REWARD_MAX_CNT];

    
    public CGF_RankingEvent_RewardDlg() {
	}


	protected override void BindControls()
    {
        base.BindControls();
        
        BindControl(base.transform, ref m_Label_Rank, "Label_Rank");

        for(int i = 0; i< REWARD_MAX_CNT; i++)
        {
            // Child names are one-based: slot 0 binds Sprite_RewardImage1 and Label_RewardNum1.
            string strImageName = string.Format("Sprite_RewardImage{0}", i+1);
            string strNumName = string.Format("Label_RewardNum{0}", i+1);

            // Unlike BindControl, this lookup has no null check, so a missing child makes the
            // GetComponent call throw during Awake.
            m_RewardInfo[i].SpriteImage = base.transform.FindChild(strImageName).GetComponent<UISprite>();
            m_RewardInfo[i].LabelNum = base.transform.FindChild(strNumName).GetComponent<UILabel>();
        }
    }

    protected override void BindEvents()
    {
        base.BindEvents();
    }

	public override void SetGridData(object[] obj)
    {
        base.SetGridData(obj);

        NrRankingEventReward_Ranking info = (NrRankingEventReward_Ranking)obj[1];
        

        string str = ValtaNix.NTextManager.Instance.GetText("Interface", 1975);

        // A single-rank tier shows one rank: min 1 and max 1 give the template filled with 1.
        // Otherwise both ends are filled separately and joined, so min 4 and max 10 give the
        // template with 4, then " ~ ", then the template with 10.
        if (info.RANKINKING_MIN == info.RANKINKING_MAX)
        {
            string str1 = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str1, new object[] 
            {
                str,
                "param", info.RANKINKING_MIN
            });
            m_Label_Rank.text = string.Format("{0:N0}", str1);
        }
        else
        {
            string str1 = string.Empty;
            string str2 = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str1, new object[] 
            {
                str,
                "param", info.RANKINKING_MIN
            });
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str2, new object[] 
            {
                str,
                "param", info.RANKINKING_MAX
            });
            m_Label_Rank.text = string.Format("{0:N0} ~ {1:N0}", str1, str2);
        }

        // A zero reward clears its slot, so a reused row does not keep the previous tier's icon
        // and count.
        if (info.RANKINGREWARD_CASH != 0)
        {
            m_RewardInfo[0].SpriteImage.spriteName = "Icon_Jade";
            m_RewardInfo[0].LabelNum.text = info.RANKINGREWARD_CASH.ToString("n0");
        }
        else
        {
            m_RewardInfo[0].SpriteImage.spriteName = string.Empty;
            m_RewardInfo[0].LabelNum.text = string.Empty;
        }

        if (info.RANKINGREWARD_GOLD != 0)
        {
            m_RewardInfo[1].SpriteImage.spriteName = "Icon_Rice";
            m_RewardInfo[1].LabelNum.text = info.RANKINGREWARD_GOLD.ToString("n0");
        }
        else
        {
            m_RewardInfo[1].SpriteImage.spriteName = string.Empty;
            m_RewardInfo[1].LabelNum.text = string.Empty;
        }

        if (info.RANKINGREWARD_PVPPOINT != 0)
        {
            m_RewardInfo[2].SpriteImage.spriteName = "Icon_Score_PVP";
            m_RewardInfo[2].LabelNum.text = info.RANKINGREWARD_PVPPOINT.ToString("n0");
        }
        else
        {
            m_RewardInfo[2].SpriteImage.spriteName = string.Empty;
            m_RewardInfo[2].LabelNum.text = string.Empty;
        }
    }
}
