/*
 * Trigger state that holds while a quest is not complete. If QuestKind is left empty, the first
 * Verify takes the manager's selected quest instead.
 */
using System;
using UnityEngine;

/// <summary>
/// Quest_Not_Completed
/// </summary>

public class State_QuestNotComplete : EventTriggerSystem.State
{
	public string QuestKind = string.Empty;

	private Byte PackageKind;
	private Byte GroupKind;
	private short Quest;

	public State_QuestNotComplete()
	{

	}	

	override public void OnActive()
	{
		PackageKind = QuestManager.ParseQuestPackageKind(QuestKind);
		GroupKind = QuestManager.ParseQuestGroupKind(QuestKind);
		Quest = QuestManager.ParseQuestKind(QuestKind);
	}

	override public bool Verify()
	{

		// The filled-in QuestKind stays set, so later calls keep that quest even if the selection
		// changes. Unlike the completed state, a quest number of zero is still passed to
		// IsComplete.
		if (string.IsNullOrEmpty(QuestKind) == true)
		{
			QuestKind = NrTSingleton<QuestManager>.Instance.SelectedQuest.ToString();
			OnActive();
		}
		

		if (NrTSingleton<QuestManager>.Instance.IsComplete(PackageKind, GroupKind, Quest) == false) 
			return true;

		return false;
	}

	override public string GetComment()
	{
			return string.Format("", QuestKind);

	}
}
