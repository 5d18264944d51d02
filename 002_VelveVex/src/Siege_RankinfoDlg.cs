/*
 * Shows the player's plunder rank. Open looks up the rank name and the table rows for
 * Plunder_Grade and for the grade after it. It then fills the rank, explanation and bonus labels
 * from the current row, and the next-rank label from the next row's minimum score.
 */
using UnityEngine;
using ValtaNix;

public class Siege_RankinfoDlg : UIForm
{
	public const string FORM_NAME = "siege_rankinginfo";
	
	private UILabel 										m_Label_Rank		= null;
	private UILabel 										m_Label_NextRank	= null;
	private UILabel 										m_Label_RankExplain	= null;
	private UILabel 										m_Label_RankBonus 	= null;
	
	private UIButton										m_Btn_Close		= null;
	
	public override void BindUIControls()
	{
		base.BindUIControls();
		// The labels are found under the Explain child, and the close button under Win.
		Transform tr_Explain = UIObject.transform.FindChild("Explain");
		
		BindControl<UILabel>(tr_Explain, ref this.m_Label_Rank, "Label_rank");
		BindControl<UILabel>(tr_Explain, ref this.m_Label_NextRank, "Label_nextrank");
		BindControl<UILabel>(tr_Explain, ref this.m_Label_RankExplain, "Label_rankexplain");
		BindControl<UILabel>(tr_Explain, ref this.m_Label_RankBonus, "Label_rankbonus");
		
		Transform tr_win = UIObject.transform.FindChild("Win");
		BindControl<UIButton>(tr_win, ref this.m_Btn_Close, "Button_Close");
	}
	
	public override void BindUIEvents()
	{
		base.BindUIEvents();
		BindEvent(this.m_Btn_Close, this.Close);
	}
	
	// 열기
	public override void Open()
	{
		base.Open();
		
		string RankName = NrTSingleton<RankingManager>.Instance.GetRankingName( NrTSingleton<CUser>.Instance.Plunder_Grade);
		
		NrRankingGroupInfo info = NrTSingleton<TableRankingGroupInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Plunder_Grade);
		// The next row belongs to the following grade, e.g. grade 3 reads row 4; if that row is
		// missing, the top rank has been reached.
		NrRankingGroupInfo nextInfo = NrTSingleton<TableRankingGroupInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Plunder_Grade+1);
		
		string sz_Text = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 1800);	// 내 계급 : $rank$";
		// The template is both source and target of ReplaceParam, so the rank placeholder is
		// substituted in place.
		NrTSingleton<CTextParser>.Instance.ReplaceParam( ref sz_Text, sz_Text,"rank", RankName);
		this.m_Label_Rank.text = sz_Text;
		
		sz_Text = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 1802);	// 내 계급 : $rank$ 의 될 수 있는 기본 계급";
		NrTSingleton<CTextParser>.Instance.ReplaceParam( ref sz_Text, sz_Text,"rank", RankName);
		this.m_Label_RankExplain.text = sz_Text;
		
		sz_Text = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 1803);
		// The bonus text takes bonus_rice from the current grade's row.
		NrTSingleton<CTextParser>.Instance.ReplaceParam( ref sz_Text, sz_Text,"addmoney", info.bonus_rice.ToString() );
		this.m_Label_RankBonus.text = sz_Text;

		// The next-rank label uses the next grade's minscore when that row exists.
		if( null != nextInfo ) {
			sz_Text = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 1801);	// 다음 계급 : $score$점";
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref sz_Text, sz_Text,"score", nextInfo.minscore.ToString());
			this.m_Label_NextRank.text = sz_Text;
		}
		else {
			this.m_Label_NextRank.text = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 1804);	// 다음 계급 : 더 이상 올릴 수 없습니다.";
		}
	}
}
