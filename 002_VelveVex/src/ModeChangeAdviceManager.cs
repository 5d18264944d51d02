using Teldetec.Framework.Stage;

/// <summary>
/// Advises a player who has opened the PvP mode to try the other mode (ModeChangeAdviceDlg), once:
/// on entering the tribe or the PvP scene, while the player has not been advised yet (the user
/// action flag E_USER_ACTION_PVP_MOVE_ADVICE) and the quest that opens PvP (limit 10002) is
/// complete. Closing the advice records the flag, here and on the server.
/// </summary>
public class ModeChangeAdviceManager : NrTSingleton<ModeChangeAdviceManager>
{
	const string FORM_NAME = "ModeChangeAdvice";
	const int PVP_OPEN_LIMIT = 10002;

	private ModeChangeAdviceManager()
	{
	}

	public void CheckModeChangeAdvice()
	{
		if ( Scene.CurScene != Scene.Type.TRIBE && Scene.CurScene != Scene.Type.PVP )
			return;

		if ( NrTSingleton<CUser>.Instance.GetActionFlag( (int)GameDef.E_USER_ACTION_FLAG.E_USER_ACTION_PVP_MOVE_ADVICE ) )
			return;

		string strQuest = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum( PVP_OPEN_LIMIT );
		if ( string.IsNullOrEmpty( strQuest ) || !NrTSingleton<QuestManager>.Instance.IsComplete( strQuest ) )
			return;

		UIFormManager.Instance.OpenUIForm<ModeChangeAdviceDlg>( FORM_NAME );
	}

	/// <summary>
	/// The advice of flag was shown: it is not shown again.
	/// </summary>
	public void ShowModeChangeAdvice( GameDef.E_USER_ACTION_FLAG eFlag )
	{
		if ( NrTSingleton<CUser>.Instance.GetActionFlag( (int)eFlag ) )
			return;

		NrTSingleton<CUser>.Instance.AddActionFlag( (int)eFlag );

		PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ kReq = new PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ();
		kReq.actionFlag = (int)eFlag;
		kReq.type = 0;
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, kReq );
	}
}
