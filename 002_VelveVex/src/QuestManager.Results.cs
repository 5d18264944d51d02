using PROTOCOL;
using PROTOCOL.GAME;
using Quest;

/// <summary>
/// What QuestManager checks against the player and sends to the server: the quest's
/// preconditions, the result of the quest battle under way and the quest map.
/// </summary>
public partial class QuestManager
{
	/// <summary>
	/// Whether the player meets the quest's preconditions (the quests cleared, the palace level).
	/// </summary>
	public bool IsQuesetEnable( byte packagekind, byte groupkind, short questkind )
	{
		Quest.Quest kQuest = GetQuest( packagekind, groupkind, questkind );
		if ( kQuest == null )
			return false;

		QuestPreCondition kCondition = new QuestPreCondition();
		foreach ( string code in m_kCompleted )
			kCondition.ClearedQuests.Add( code );
		kCondition.PalaceLevel = NrTSingleton<CUser>.Instance.Level;
		return kQuest.IsEnable( kCondition );
	}

	/// <summary>
	/// The result of the quest battle under way to the server: complete or not, the rice taken,
	/// the play time, how far the enemy was destroyed.
	/// </summary>
	void SendBattleResult( byte byComplete )
	{
		GS_QUEST_BATTLE_RESULT_SET_REQ kReq = new GS_QUEST_BATTLE_RESULT_SET_REQ();
		kReq.Complete = byComplete;

		Simulator.SimBattleRoom kRoom = SimBattleStage.battleRoom;
		if ( kRoom != null )
		{
			Simulator.BattlePlayer kUser = kRoom.GetPlayer( NrTSingleton<CUser>.Instance.UID );
			if ( kUser != null )
				kReq.TakeRice = kUser.LootAmount;
			kReq.i64EndTimeElapsed = (long)( kRoom.GetLastSecPlayTime() + 0.51f );
			kReq.BuildingDestroyRate = (int)System.Math.Round( kRoom.GetBreakProgress( kRoom.GetTeamID( NrTSingleton<CUser>.Instance.UID ) ) * 100 );
		}

		SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_BATTLE_RESULT_SET_REQ, kReq );
		Completed();
	}

	/// <summary>
	/// The quest battle ended: complete when its goals are reached.
	/// </summary>
	public void BattleComplete()
	{
		SendBattleResult( IsMissionComplete() ? (byte)1 : (byte)0 );
	}

	/// <summary>
	/// A trigger of the quest battle completed the quest (the quest under way).
	/// </summary>
	public void SendComplete( byte packagekind, byte groupkind, short questkind )
	{
		if ( MakeCode( packagekind, groupkind, questkind ) != SelectedQuest )
		{
			NDebug.LogWarning( "[Quest] SendComplete of {0} while {1} is under way", MakeCode( packagekind, groupkind, questkind ), SelectedQuest );
			return;
		}
		SendBattleResult( 1 );
	}

	/// <summary>
	/// The RTS campaign battle ended with result (1: won).
	/// </summary>
	public void SendResult_CampainBattle( byte result )
	{
		SendBattleResult( result );
	}

	/// <summary>
	/// Opens the quest map of that kind of quest (siege training or RTS campaign).
	/// </summary>
	public void onclick_story_map( eQuestType eType )
	{
		SetIngQuestType( eType );
		UIFormManager.Instance.OpenUIForm<QuestSelectDlg>( QuestSelectDlg.UI_NAME, TsLoadRequest.LoadType.None );
	}
}
