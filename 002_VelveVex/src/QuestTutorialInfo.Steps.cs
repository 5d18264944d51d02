using BaseTable;

/// <summary>
/// The steps' building kinds and the tutorials before and after a quest, of QuestTutorialInfo.
/// </summary>
public partial class QuestTutorialInfo
{
	/// <summary>
	/// The building kind the step has the player destroy (down to DestroyBuildHpRate per cent);
	/// 0 when it names none.
	/// </summary>
	public int DestroyBuildKind { get { return m_kStep != null ? ParseKind( m_kStep.Destroy_Build_Kind ) : 0; } }

	/// <summary>
	/// The only building kind the unbeatable step lets the player pick; 0 when it names none.
	/// </summary>
	public int TargetBuildKind { get { return m_kStep != null ? ParseKind( m_kStep.Target_Build_Kind ) : 0; } }

	static int ParseKind( string strKind )
	{
		int kind;
		return int.TryParse( strKind, out kind ) ? kind : 0;
	}

	/// <summary>
	/// True when a quest that follows this one (its next quest kinds) is a tutorial quest.
	/// </summary>
	public bool IsNextTutorial( byte packagekind, byte groupkind, short questkind )
	{
		Quest.Quest kQuest = NrTSingleton<QuestManager>.Instance.GetQuest( packagekind, groupkind, questkind );
		if ( kQuest == null )
			return false;

		foreach ( int nextKind in kQuest.NextQuestKind )
		{
			if ( nextKind > 0 && IsTutorial( packagekind, groupkind, (short)nextKind ) )
				return true;
		}
		return false;
	}

	/// <summary>
	/// True when a tutorial quest of the same package and group comes after this quest (a higher
	/// quest kind): the quest leads into the tutorial.
	/// </summary>
	public bool IsPreTutorial( byte packagekind, byte groupkind, short questkind )
	{
		if ( IsNextTutorial( packagekind, groupkind, questkind ) )
			return true;

		foreach ( int kind in NrTSingleton<TableQuestTutorial>.Instance.questTutorialList.Keys )
		{
			if ( kind > questkind && IsTutorial( packagekind, groupkind, (short)kind ) )
				return true;
		}
		return false;
	}
}
