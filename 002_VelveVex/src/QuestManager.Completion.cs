/// <summary>
/// The end of a quest battle and the completion check by code of QuestManager.
/// </summary>
public partial class QuestManager
{
	/// <summary>
	/// Whether the quest of the code ("ppp.gg.kkk") is complete, as the server reported it.
	/// </summary>
	public bool IsQuestComplete( string code )
	{
		return IsComplete( code );
	}

	/// <summary>
	/// The quest battle under way is over: no quest is under way any more, and the effects, marks,
	/// unit limits and start buildings the quest set are dropped (the selection stays with the
	/// quest dialogs).
	/// </summary>
	public void Completed()
	{
		m_eIngQuestType = eQuestType.QT_NONE;

		Remove_All_Obj();
		m_kSelectLimitList.Clear();
		m_kStartBuildingCount.Clear();
	}
}
