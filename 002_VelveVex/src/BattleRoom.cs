using System.Collections.Generic;
using UnityEngine;
using Simulator;

/// <summary>
/// The client's battle room of the battles played without the simulator integration: the
/// state of the battle in progress as the dialogs, triggers and stages ask for it (the sides,
/// the player's selection, the quest flag, the units a quest describes, the loot), over the
/// simulator's room when one runs.
/// </summary>
public class BattleRoom
{
	public enum eAlly
	{
		Offense,
		Defense,
	}

	private enum eState
	{
		None,
		Ready,
		Battle,
		End,
	}

	private static bool s_bPaused = false;

	private eState m_eState = eState.None;
	private BattleAlly[] m_kAllies = new BattleAlly[] { new BattleAlly(eAlly.Offense), new BattleAlly(eAlly.Defense) };
	private short m_sMapUniq = 0;
	private int m_iLootPrisoner = 0;
	private GameDef.eReserveUnitType m_eSelectReserveUnitType = GameDef.eReserveUnitType.basic;

	public bool IsQuest = false;
	public int SelectedKind = -1;
	public int SelectedItemKind = -1;
	public int SelectedItemLevel = -1;
	public float SelectUnit_StartTime = 0f;
	/// <summary>
	/// Resources and prisoners lying on the ground, not picked up yet: the battle may not be
	/// left while any are counted.
	/// </summary>
	public int DropResourceCnt = 0;
	public int DropPrisonerCnt = 0;
	public int AccrueCoin = 0;
	/// <summary>
	/// The units a quest holds still while it describes them, by unit id.
	/// </summary>
	public Dictionary<short, BattleUnit> DescriptionUnitList = new Dictionary<short, BattleUnit>();
	public TBaseObj lastAggroObj = null;
	public BattleUnit lastAggroUnit = null;

	/// <summary>
	/// Objects may be created from the first frame the stage updates after Initialize.
	/// </summary>
	public bool IsReadyCreateObject { get; private set; }

	/// <summary>
	/// The attackers have units on the ground.
	/// </summary>
	public bool IsDropUnit
	{
		get { return GetAlly(eAlly.Offense).GetList().Count > 0; }
	}

	private BattleRoom()
	{
	}

	public static void Pause(bool bPause)
	{
		s_bPaused = bPause;
		Time.timeScale = bPause ? 0f : 1f;
	}

	public static bool IsPaused()
	{
		return s_bPaused;
	}

	/// <summary>
	/// A new battle: its sides, selection and loot start empty, and it waits for its start.
	/// </summary>
	public void Initialize()
	{
		for (int i = 0; i < m_kAllies.Length; i++)
		{
			m_kAllies[i].Clear();
		}
		DescriptionUnitList.Clear();
		SelectedKind = -1;
		SelectedItemKind = -1;
		SelectedItemLevel = -1;
		m_sMapUniq = 0;
		m_eSelectReserveUnitType = GameDef.eReserveUnitType.basic;
		lastAggroObj = null;
		lastAggroUnit = null;
		InitLootResource();
		if (s_bPaused)
		{
			Pause(false);
		}
		IsReadyCreateObject = false;
		m_eState = eState.Ready;
	}

	/// <summary>
	/// Called each frame: the first one makes the room ready to create objects, and the battle
	/// starts when the simulator's room has started it.
	/// </summary>
	public void Update()
	{
		if (m_eState == eState.None || m_eState == eState.End)
		{
			return;
		}
		IsReadyCreateObject = true;
		if (m_eState == eState.Ready && SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.IsBattleRun)
		{
			m_eState = eState.Battle;
		}
	}

	public void InitializeUI()
	{
		AttackMainDlg dlg = UIFormManager.Instance.GetUIForm<AttackMainDlg>("AttackMain_New7", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (dlg != null)
		{
			dlg.InitUnitList();
		}
	}

	public BattleAlly GetAlly(eAlly eAlly)
	{
		return m_kAllies[(int)eAlly];
	}

	public void ReserveUnit(eAlly eAlly, List<ReserveUnitInfo> reserveunitinfo)
	{
		BattleAlly ally = GetAlly(eAlly);
		for (int i = 0; i < reserveunitinfo.Count; i++)
		{
			ally.AddReserve(reserveunitinfo[i]);
		}
	}

	/// <summary>
	/// The attackers' reserve goes back to what was reserved.
	/// </summary>
	public void BattleRefill()
	{
		GetAlly(eAlly.Offense).Refill();
	}

	/// <summary>
	/// The units a quest lent the attackers: kind and count.
	/// </summary>
	public Dictionary<int, int> GetQuestSupportUnit()
	{
		Dictionary<int, int> result = new Dictionary<int, int>();
		foreach (KeyValuePair<int, ReserveUnitInfo> pair in GetAlly(eAlly.Offense).Reserve)
		{
			if (pair.Value.SupportUnitTypeCheck(GameDef.eReserveUnitType.QUEST_SUPPORT_UNIT))
			{
				result.Add(pair.Key, pair.Value.count);
			}
		}
		return result;
	}

	public void SetSelectReserveUnitType(GameDef.eReserveUnitType eType)
	{
		m_eSelectReserveUnitType = eType;
	}

	public void CreateDefenseBuildingObject()
	{
		if (SimBattleStage.battleRoom != null)
		{
			SimBattleStage.battleRoom.CreateDefenseBuildingObject();
		}
	}

	public void InitLootResource()
	{
		AccrueCoin = 0;
		DropResourceCnt = 0;
		DropPrisonerCnt = 0;
		m_iLootPrisoner = 0;
	}

	/// <summary>
	/// Prisoners the attack freed from the defender's prison.
	/// </summary>
	public void LootPrison(int prisoner)
	{
		m_iLootPrisoner += prisoner;
		NDebug.Log("BattleRoom LootPrison {0} (total {1})", prisoner, m_iLootPrisoner);
	}

	public short GetMapUniq()
	{
		return m_sMapUniq;
	}

	public void SetMapUniq(short mapUniq)
	{
		m_sMapUniq = mapUniq;
	}

	public bool IsStarted()
	{
		return m_eState == eState.Ready || m_eState == eState.Battle;
	}

	public bool IsBattleStarted()
	{
		return m_eState == eState.Battle;
	}

	/// <summary>
	/// The wait before the battle is cut short: it starts now.
	/// </summary>
	public void ResetReadyWaitTime()
	{
		if (SimBattleStage.battleRoom != null)
		{
			SimBattleStage.battleRoom.ResetReadyWaitTime();
		}
		if (m_eState == eState.Ready)
		{
			m_eState = eState.Battle;
		}
	}

	/// <summary>
	/// The share of the defence destroyed, in percent.
	/// </summary>
	public int BreakPercent()
	{
		if (SimBattleStage.battleRoom == null)
		{
			return 0;
		}
		return SimBattleStage.battleRoom.GetBreakPercent();
	}

	/// <summary>
	/// The local player casts an item's spell on the ground at (x, y).
	/// </summary>
	public void UseSpell(int x, int y, int itemKind, int level)
	{
		if (SimBattleStage.battleRoom == null || IsBattleStarted() == false)
		{
			return;
		}
		SimBattleStage.battleRoom.UseItemWithoutRealItem(x, y, itemKind, level, NrTSingleton<CUser>.Instance.UID);
	}

	/// <summary>
	/// The battle ends once: a paused game runs again and the result dialog is asked for.
	/// </summary>
	public void EndBattle()
	{
		if (m_eState == eState.None || m_eState == eState.End)
		{
			return;
		}
		m_eState = eState.End;
		if (s_bPaused)
		{
			Pause(false);
		}
		NrTSingleton<BattleResultDlgManager>.Instance.ShowBattleResultDlg();
	}
}
