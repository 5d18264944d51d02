/*
 * Trigger state that holds while a named quest is complete: OnActive splits QuestKind into
 * package, group and quest numbers, and Verify asks QuestManager whether that quest is complete.
 */
using System;
using UnityEngine;

/// <summary>
/// Quest_Completed
/// </summary>

public class State_QuestCompleted : EventTriggerSystem.State
{
	public string QuestKind = string.Empty;

	private Byte PackageKind;
	private Byte GroupKind;
	private short Quest;

	public State_QuestCompleted()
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
		// A quest number of zero or less never verifies, and Quest is 0 until OnActive runs.
		if (Quest <= 0) 
			return false;

		if (NrTSingleton<QuestManager>.Instance.IsComplete(PackageKind, GroupKind, Quest) == true) 
			return true;

		return false;
	}

	override public string GetComment()
	{
		return string.Format("" ,QuestKind);
	}

}
