using PROTOCOL;
using PROTOCOL.GAME;

/// <summary>
/// The start of a quest battle of QuestManager: the quest is selected, its kind and tutorial set
/// up, and the server asked to enter its battle (it answers GS_QUEST_BATTLE_ENTER_ACK, which moves
/// to the battle stage).
/// </summary>
public partial class QuestManager
{
	public void StratQuest( byte packagekind, byte groupkind, short questkind )
	{
		if ( GetQuest( packagekind, groupkind, questkind ) == null )
		{
			NDebug.LogWarning( "[Quest] StratQuest of an unknown quest {0}", MakeCode( packagekind, groupkind, questkind ) );
			return;
		}

		PrevSelectedQuest = SelectedQuest;
		SelectedQuest = MakeCode( packagekind, groupkind, questkind );
		SetIngQuestType( IsSIEGE( packagekind ) ? eQuestType.QT_SIEGE : eQuestType.QT_RTS );

		if ( TutorialInfo.IsTutorial( packagekind, groupkind, questkind ) )
			TutorialInfo.Start( packagekind, groupkind, questkind );

		GS_QUEST_BATTLE_ENTER_REQ kReq = new GS_QUEST_BATTLE_ENTER_REQ();
		kReq.QuestPackageKind = packagekind;
		kReq.QuestGroupKind = groupkind;
		kReq.QuestKind = questkind;
		SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_BATTLE_ENTER_REQ, kReq );
	}
}
