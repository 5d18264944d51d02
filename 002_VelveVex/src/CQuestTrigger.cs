/*
 * Singleton holding two quest flags: whether the battle has started, which the battle-start action
 * sets, and whether user input is allowed. Init resets them to false and true.
 */
using UnityEngine;

internal class CQuestTrigger : NrTSingleton<CQuestTrigger>
{
	private bool _isBattleStart;
	private bool _isUserInput = true;

	private CQuestTrigger()
	{
	}

	public bool IsBattleStart
	{
		get{ return _isBattleStart; }
		set{ _isBattleStart = value; }
	}
	public bool IsUserInput
	{
		get{ return _isUserInput; }
		set{ _isUserInput = value; }
	}

	public void Init()
	{
		IsBattleStart = false;
		IsUserInput = true;
	}
}
