/*
 * Fills one battle row of a guild battle day: BindControls finds the row's labels and sprites by
 * child name, and SetRow then writes the two nicknames and the league point change, shows the
 * result sprite and sets the highlight. SetRow uses those bound fields, so BindControls must have
 * run first.
 */
using UnityEngine;
using PROTOCOL.COMMON;

/// <summary>
/// Grid row of a guild battle day's battles: the guild's player against the enemy player, the
/// result and the league points it brought; the player's own battles are highlighted.
/// </summary>
public class CGF_PVP_GuildBattle_BattleResultDlg : CustomGridRow<PVP_GUILDBATTLE_RESULT_BATTLE>
{
	private UILabel		m_lb_name;
	private UILabel		m_lb_enemyName;
	private UILabel		m_lb_updateLP;
	private Transform	m_trans_win;
	private Transform	m_trans_lose;
	private Transform	m_trans_draw;
	private Transform	m_trans_mine;

	protected override void BindControls()
	{
		base.BindControls();

		BindControl(base.transform, ref m_lb_name, "Label_UserName");
		BindControl(base.transform, ref m_lb_enemyName, "Label_EnemyName");
		BindControl(base.transform, ref m_lb_updateLP, "Label_Score");
		m_trans_win = NkUtil.GetChildNoRecursive(base.transform, "Sprite_Win");
		m_trans_lose = NkUtil.GetChildNoRecursive(base.transform, "Sprite_Lose");
		m_trans_draw = NkUtil.GetChildNoRecursive(base.transform, "Sprite_Draw");
		m_trans_mine = NkUtil.GetChildNoRecursive(base.transform, "Sprite_CellBg_My");
	}

	protected override void SetRow(PVP_GUILDBATTLE_RESULT_BATTLE info)
	{
		m_lb_name.text = TKString.NEWString(info.szNickName);
		m_lb_enemyName.text = TKString.NEWString(info.szEnemyNickName);
		// The league point change is shown as a bare number, e.g. 15 gives "15" and -15 gives
		// "-15".
		m_lb_updateLP.text = string.Format("{0}", info.i32UpdateGuildLP);

		// At most one of the three result sprites is shown; a byWin matching none of win, lose or
		// draw hides all three.
		GameDef.E_PVP_GUILDBATTLE_WIN eWin = (GameDef.E_PVP_GUILDBATTLE_WIN)info.byWin;
		m_trans_win.gameObject.SetActive(eWin == GameDef.E_PVP_GUILDBATTLE_WIN.E_WIN);
		m_trans_lose.gameObject.SetActive(eWin == GameDef.E_PVP_GUILDBATTLE_WIN.E_LOSE);
		m_trans_draw.gameObject.SetActive(eWin == GameDef.E_PVP_GUILDBATTLE_WIN.E_DRAW);
		// Compares the battle's UID with the logged-in user's UID.
		m_trans_mine.gameObject.SetActive(info.i64UID == NrTSingleton<CUser>.Instance.UID);
	}
}
