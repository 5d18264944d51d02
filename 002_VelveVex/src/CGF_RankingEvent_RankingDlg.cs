/*
 * Fills one row of a ranking event leaderboard from a tCGF_RankingEventInfo passed in obj[1],
 * which pairs the event entry with the rank to display. Controls are bound once in BindControls,
 * and SetGridData overwrites all four labels on every call.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.COMMON;

public class CGF_RankingEvent_RankingDlg : CustomGridFunction 
{
    public struct tCGF_RankingEventInfo
    {
        public int i32Rank;
        public RANKING_EVENT_INFO BaseInfo;
    }

    UILabel m_Label_Rank;
    UILabel m_Label_UserName;
    UILabel m_Label_GuildName;
    UILabel m_Label_Score;

    
    public CGF_RankingEvent_RankingDlg() {
	}


	protected override void BindControls()
    {
        base.BindControls();

        BindControl(base.transform, ref m_Label_Rank, "Label_Rank");
        BindControl(base.transform, ref m_Label_UserName, "Label_UserName");
        BindControl(base.transform, ref m_Label_GuildName, "Label_GuildName");
        BindControl(base.transform, ref m_Label_Score, "Label_EventScore");
    }

    protected override void BindEvents()
    {
        base.BindEvents();
    }

	public override void SetGridData(object[] obj)
    {
        base.SetGridData(obj);

        // obj[1] is unboxed to the struct, so a null or differently typed element throws here.
        tCGF_RankingEventInfo Info = (tCGF_RankingEventInfo)obj[1];

        m_Label_UserName.text = TKString.NEWString(Info.BaseInfo.szNickName);
        m_Label_GuildName.text = TKString.NEWString(Info.BaseInfo.szGuildName);
        // The "n0" format adds grouping without decimals, e.g. 1234567 becomes 1,234,567 under a
        // comma-grouping culture.
        m_Label_Score.text = Info.BaseInfo.i32Score.ToString("n0");
        string str = ValtaNix.NTextManager.Instance.GetText("Interface", 1975);
        string str2 = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str2,
            new object[] { 
                str, "param", Info.i32Rank.ToString("n0")
            });
        m_Label_Rank.text = str2;
    }
}
