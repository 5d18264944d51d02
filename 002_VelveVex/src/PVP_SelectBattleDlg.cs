/*
 * Lets the player choose a PvP mode and greets them by character name in the title. BindUIControls
 * finds the buttons and the title label by name in the prefab, and BindUIEvents then attaches
 * handlers to those same fields. Ranking battle sends a request and leaves this dialog open. Free
 * battle and party close this dialog first, then open the next one. Help opens a web guide.
 */
using UnityEngine;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;

public class PVP_SelectBattleDlg : UIForm
{
	private UIButtonEx Btn_RankingBattle;
	private UIButtonEx Btn_FreeBattle;
	private UIButton Btn_Party;
	private UIButton Btn_Pre;
	private UIButton Btn_Help;

	private UILabel Label_Title;

	public PVP_SelectBattleDlg()
	{
	}


	public override void BindUIControls()
	{
		BindControl(UIObject.transform, ref Btn_RankingBattle, "Sprite_L");
		BindControl(UIObject.transform, ref Btn_FreeBattle, "Sprite_R");
		BindControl(UIObject.transform, ref Btn_Party, "Button_Party");
		BindControl(UIObject.transform, ref Btn_Pre, "Button_Pre");
		BindControl(UIObject.transform, ref Btn_Help, "Help");

		// The title label sits under the child "Win" rather than directly under the form root, so
		// it is looked up from that transform.
		Transform tRoot = UIObject.transform.FindChild("Win");
		BindControl(tRoot, ref Label_Title, "Label_Title");
	}

	public override void BindUIEvents()
	{
		BindEvent(Btn_RankingBattle, OnClickRankingBattle);
		BindEvent(Btn_FreeBattle, OnClickFreeBattle);
		BindEvent(Btn_Party, OnClickParty);
		BindEvent(Btn_Pre, OnClickPre);
		BindEvent(Btn_Help, OnClickHelp);
	}

	public override void Init()
	{
		SetLabelNickName(NrTSingleton<CUser>.Instance.CharName);
	}

	void SetLabelNickName(string NickName)
	{
		string Text = NTextManager.Instance.GetText("PvP", 605);

		string txt = string.Empty;
		// ReplaceParam puts the nickname in place of the "param" token of the localized template
		// and writes the result into txt, which starts empty.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref txt, Text, "param", NickName);
		Label_Title.text = txt;
	}

	void OnClickRankingBattle()
	{
		// Only the request is sent here, so this dialog stays open while the server answers.
		// Cancel and battle type are both zero and the general is a fixed kind.
		PROTOCOL.GAME.GS_PVP_RANKINGBATTLE_REQ req = new PROTOCOL.GAME.GS_PVP_RANKINGBATTLE_REQ();
		req.byCancel = 0;
		req.byBattleType = 0;
		req.SelectGeneral = 1021;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_RANKINGBATTLE_REQ, req);
	}

	void OnClickFreeBattle()
	{
		// The dialog closes before the room list is requested from page 1 and its dialog is
		// opened.
		Close();

		PROTOCOL.GAME.GS_PVP_ROOMLIST_REQ req = new PROTOCOL.GAME.GS_PVP_ROOMLIST_REQ();
		req.i32CurPage = 1;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_ROOMLIST_REQ, req);

		UIFormManager.Instance.OpenUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	void OnClickPre()
	{
		Close();
	}

	void OnClickParty()
	{
		Close();

		UIFormManager.Instance.OpenUIForm<PVP_PartyInviteDlg>("PVP_PartyInvite2", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	void OnClickHelp()
	{
		Debug.Log("OnClickHelp");
		// Help opens the battle guide through a new WebNotice instance rather than through
		// UIFormManager.
		WebNotice webnot = new WebNotice();
		webnot.OnOpenBattleGuideView();
	}
}
