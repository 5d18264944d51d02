/*
 * Invitation popup for the ranking battle. The yes handler opens the ranking start dialog directly
 * when the player is already in the PvP scene. Anywhere else it flags the request and moves the
 * player to the lobby stage. The hide button is bound straight to Close.
 */
using UnityEngine;

/** 랭킹 대전 숲 & 성 초대메시지 클래스 */
public class InviteRankingBattleDlg : UIForm
{
	private UILabel Label_Guide;
	private UILabel Label_Yes;
	private UIButtonEx Button_Yes;
	private UIButtonEx Button_Hide;
	
	public InviteRankingBattleDlg()
	{}
	
	public override void BindUIControls()
	{
		base.BindUIControls();
		BindControl( UIObject.transform, ref Label_Guide, "Label_Guide" );
		
		// A missing Button_Yes stops binding and leaves both buttons unbound; a missing
		// Button_Hide leaves only the hide button unbound.
		Transform TF_Checker = UIObject.transform.FindChild("Button_Yes");
		if( TF_Checker == null )
		{
			return;
		}
		BindControl( TF_Checker, ref Button_Yes, "Sprite_Yes" );
		BindControl( TF_Checker, ref Label_Yes, "Label_Yes" );
		
		TF_Checker = UIObject.transform.FindChild("Button_Hide");
		if( TF_Checker == null )
		{
			return ;
		}
		
		BindControl( TF_Checker, ref Button_Hide, "Sprite_No" );
	}
	
	public override void BindUIEvents()
	{
		base.BindUIEvents();
		BindEvent( Button_Yes, OnClickYes );
		BindEvent( Button_Hide, Close );
	}
	
	private void OnClickYes()
	{
		switch(Teldetec.Framework.Stage.Scene.CurScene)
		{
		case Teldetec.Framework.Stage.Scene.Type.PVP:
			{
				PVP_RankingStartDlgNew PVP_Dlg = UIFormManager.Instance.GetUIForm<PVP_RankingStartDlgNew>();
				if( PVP_Dlg != null )
				{
					// Other popups are closed only when the ranking dialog exists; otherwise this
					// popup just closes.
					UIFormManager.Instance.AllCloseTypeUI( UIForm.eUIType.UI_POPUP );
					PVP_Dlg.Open();
				}
				
			}
			break;
		default:
			{	
				RankingBattleAdviceManager Advice = RankingBattleAdviceManager.Instance;
				// Outside PvP the flag is raised, the scene position is sent, a lobby stage move
				// is reserved and reinforcement data is requested, in that order.
				Advice.IsGoRankingBattle = true;
				
				//  Move Scene Loading
				PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY GSMOVE = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
				GSMOVE.ScenePos = 2; // Move Scene info
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, GSMOVE);
				
				//  Load Scene
				Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
				NrTSingleton<MyInfoManager>.Instance.Send_GS_PVP_REINFORCEMENT_GET_REQ();
			}
			break;
		}
		// The popup closes on both paths.
		Close();
	}
}
