using System;
using System.Collections.Generic;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using UnityEngine;
using ValtaNix;

/// <summary>
/// The guild siege battle of the day as the siege packets bring it: the step of the season, the
/// guild members who signed up, the matched target guild and its players (the map positions),
/// the battles running against them, their results and the reward.
/// </summary>
public class SiegeGuildBattleManager : MonoBehaviourSingleTon<SiegeGuildBattleManager>
{
	/// <summary>
	/// The steps of GS_SIEGEGUILDBATTLE_SET_NFY's byState that start something: the battle
	/// (matching over, targets known), the result and the opening of the rewards.
	/// </summary>
	public enum STATE_ENUM
	{
		STATE_IN_PROGRESS_BATTLE = (int)SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_END,
		STATE_IN_PROGRESS_RESULT = (int)SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_RESULT,
		STATE_OPEN_RESULT = (int)SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_REWARD_END,
	}

	/// <summary>
	/// One map page of the target guild holds this many positions (Castle_GuildWar_RivalSelectDlg).
	/// </summary>
	private const int POSITION_MAX_CNT = 7;

	/// <summary>
	/// The siege day starts over at this server hour.
	/// </summary>
	private const int DAILY_RESET_HOUR = 6;

	private SIEGE_GUILDBATTLE.DEFINE.eSTATE m_eState = SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_APPLICATION;

	private List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> m_ApplyList = new List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO>();
	private List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> m_MatchingUserList = new List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO>();
	private List<SIEGEGUILDBATTL_BATTLE_INFO> m_BattleList = new List<SIEGEGUILDBATTL_BATTLE_INFO>();
	private List<SIEGEGUILDBATTLE_RESULT_INFO> m_ResultList = new List<SIEGEGUILDBATTLE_RESULT_INFO>();
	private List<long> m_LeaveUserList = new List<long>();

	private long m_i64TargetGuildID = 0;
	private string m_strTargetGuildName = string.Empty;
	private int m_i32TargetSiegeBattleScore = 0;

	private int m_i32Reward = 0;

	/// <summary>
	/// True while a reward waits to be taken.
	/// </summary>
	public bool IsRewardIng = false;

	public override void Release()
	{
		Clear(SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_APPLICATION);
		base.Release();
	}

	/// <summary>
	/// Forgets everything of the siege day and goes on at the step given.
	/// </summary>
	public void Clear(SIEGE_GUILDBATTLE.DEFINE.eSTATE eState)
	{
		m_eState = eState;

		m_ApplyList.Clear();
		m_MatchingUserList.Clear();
		m_BattleList.Clear();
		m_ResultList.Clear();
		m_LeaveUserList.Clear();

		m_i64TargetGuildID = 0;
		m_strTargetGuildName = string.Empty;
		m_i32TargetSiegeBattleScore = 0;

		m_i32Reward = 0;
		IsRewardIng = false;
	}

	//--------------------------------------------------
	// State
	public void SetState(byte byState)
	{
		m_eState = (SIEGE_GUILDBATTLE.DEFINE.eSTATE)byState;
	}

	public SIEGE_GUILDBATTLE.DEFINE.eSTATE GetState()
	{
		return m_eState;
	}

	/// <summary>
	/// The step's name, from the text table's "SiegeGuildBattle" group.
	/// </summary>
	public string GetStateName()
	{
		return NTextManager.Instance.GetText("SiegeGuildBattle", m_eState.ToString());
	}

	/// <summary>
	/// Time left of the siege day (it starts over at DAILY_RESET_HOUR server time), as "hh:mm:ss".
	/// </summary>
	public string GetRemainTime()
	{
		long nextReset = PublicMethod.GetTodayTime(DAILY_RESET_HOUR) + 24 * 60 * 60;
		return PublicMethod.ConvertTimeDigitString(nextReset - PublicMethod.GetServerCurTime());
	}

	/// <summary>
	/// The guild's siege application (GS_NEWGUILD_SB_APPLY_SET_ACK): withdrawing it withdraws
	/// every member's application.
	/// </summary>
	public void OnRecv_GS_NEWGUILD_SB_APPLY_SET_ACK(bool bSiegeBattleApply)
	{
		if (!bSiegeBattleApply)
			m_ApplyList.Clear();
	}

	/// <summary>
	/// The player's own application to the siege was taken.
	/// </summary>
	public void OnRecv_GS_SIEGEGUILDBATTLE_INIT_NFY()
	{
		SIEGEGUILDBATTLE_MATHCING_TARGET_INFO kInfo = new SIEGEGUILDBATTLE_MATHCING_TARGET_INFO();
		kInfo.i64UID = NrTSingleton<CUser>.Instance.UID;
		TKString.StringChar(NrTSingleton<CUser>.Instance.CharName, ref kInfo.szNickName);
		AddApplyGuildMember(kInfo);
	}

	/// <summary>
	/// Shows the PvP contents notice on the main screens while the siege waits for the player: the
	/// guild signed up and the player not yet, the player's guild is matched and the battle is on,
	/// or a reward waits to be taken.
	/// </summary>
	public void CheckNoitice()
	{
		bool bNotice = false;
		long myUID = NrTSingleton<CUser>.Instance.UID;

		if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0)
		{
			if (IsRewardIng)
			{
				bNotice = true;
			}
			else if (m_eState == SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_APPLICATION)
			{
				bNotice = NrTSingleton<NewGuildManager>.Instance.IsSiegeBattleApply() && !IsApplyUser(myUID);
			}
			else if (m_eState == SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_END)
			{
				bNotice = IsMatching() && IsApplyUser(myUID);
			}
		}

		MainDlg kMainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
		if (kMainDlg != null)
			kMainDlg.SetPvpContentsNotice(bNotice);

		PVP_MainUIDlg kPvpMainDlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
		if (kPvpMainDlg != null)
			kPvpMainDlg.SetPvpContentsNotice(bNotice);
	}

	//--------------------------------------------------
	// Application
	public void AddApplyGuildMember(SIEGEGUILDBATTLE_MATHCING_TARGET_INFO kInfo)
	{
		if (IsApplyUser(kInfo.i64UID))
			return;

		m_ApplyList.Add(kInfo);
	}

	public void DeleteApplyGuildMemeber(long i64UID)
	{
		m_ApplyList.RemoveAll(x => x.i64UID == i64UID);
	}

	public void ClearApplyUserList()
	{
		m_ApplyList.Clear();
	}

	public List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> GetApplyList()
	{
		return m_ApplyList;
	}

	public int GetApplyListCnt()
	{
		return m_ApplyList.Count;
	}

	public bool IsApplyUser(long i64UID)
	{
		return m_ApplyList.Exists(x => x.i64UID == i64UID);
	}

	/// <summary>
	/// How many members may sign up: the guild's member count rounded up to whole map pages.
	/// </summary>
	public int GetGroupMaxCnt(int i32MemberCount)
	{
		int pages = (i32MemberCount + POSITION_MAX_CNT - 1) / POSITION_MAX_CNT;
		return pages * POSITION_MAX_CNT;
	}

	/// <summary>
	/// True while the player may still sign up: the application step, and a free seat.
	/// </summary>
	public bool IsApplyCheck()
	{
		if (m_eState != SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_APPLICATION)
			return false;

		return m_ApplyList.Count < GetGroupMaxCnt(NrTSingleton<NewGuildManager>.Instance.GetMemberCount());
	}

	public void Send_GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ(long i64UID, int i32Apply)
	{
		GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ kPacket = new GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ();
		kPacket.i64UID = i64UID;
		kPacket.byIsSiegeBattleApply = (byte)i32Apply;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ, kPacket);
	}

	/// <summary>
	/// A member left the player's guild: they are no longer signed up; if it is the player, the
	/// siege of the guild is over for them.
	/// </summary>
	public void LeaveGuild(long i64PersonID)
	{
		if (i64PersonID == NrTSingleton<CUser>.Instance.UID)
		{
			Clear(m_eState);
			return;
		}

		DeleteApplyGuildMemeber(i64PersonID);
	}

	//--------------------------------------------------
	// Matching
	public void SetTargetGuildName(string strGuildName)
	{
		m_strTargetGuildName = strGuildName;
	}

	public string GetTargetGuildName()
	{
		return m_strTargetGuildName;
	}

	public void SetTargetSiegeBattleScore(int i32Score)
	{
		m_i32TargetSiegeBattleScore = i32Score;
	}

	public int GetTargetSiegeBattleScore()
	{
		return m_i32TargetSiegeBattleScore;
	}

	public long GetTargetGuildID()
	{
		return m_i64TargetGuildID;
	}

	public void AddMatchingUserList(long i64TargetGuildID, SIEGEGUILDBATTLE_MATHCING_TARGET_INFO kInfo)
	{
		m_i64TargetGuildID = i64TargetGuildID;
		m_MatchingUserList.Add(kInfo);
	}

	public List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> GetMatchingUserList()
	{
		return m_MatchingUserList;
	}

	public void ClearMathcingInfoList()
	{
		m_MatchingUserList.Clear();
		m_LeaveUserList.Clear();
	}

	/// <summary>
	/// The result step: the target players' positions are no longer fought over.
	/// </summary>
	public void ClearMatchingStart()
	{
		ClearMathcingInfoList();
	}

	/// <summary>
	/// True when the player's guild has a target guild.
	/// </summary>
	public bool IsMatching()
	{
		return m_i64TargetGuildID > 0;
	}

	/// <summary>
	/// The target guild was deleted: there is nobody left to fight.
	/// </summary>
	public void DeleteTargetGuild()
	{
		m_i64TargetGuildID = 0;
		m_strTargetGuildName = string.Empty;
		m_i32TargetSiegeBattleScore = 0;
		ClearMathcingInfoList();
	}

	/// <summary>
	/// A player of the target guild left it: their position stays on the map but can't be fought.
	/// </summary>
	public void LeaveUser(long i64UID)
	{
		if (!m_LeaveUserList.Contains(i64UID))
			m_LeaveUserList.Add(i64UID);
	}

	/// <summary>
	/// The map position of a target player: their place in the matching list or, once that is
	/// cleared, in the result list. A player on neither gives a position past every slot.
	/// </summary>
	public int GetPositionIDX(long i64DefenserUID)
	{
		if (m_MatchingUserList.Count > 0)
		{
			int index = m_MatchingUserList.FindIndex(x => x.i64UID == i64DefenserUID);
			return (index >= 0) ? index : m_MatchingUserList.Count;
		}

		int resultIndex = m_ResultList.FindIndex(x => x.i64DefenserUID == i64DefenserUID);
		return (resultIndex >= 0) ? resultIndex : m_ResultList.Count;
	}

	//--------------------------------------------------
	// Battle
	/// <summary>
	/// Adds a running battle, or replaces the one its attacker already runs.
	/// </summary>
	public void AddBattleList(SIEGEGUILDBATTL_BATTLE_INFO kInfo)
	{
		int index = m_BattleList.FindIndex(x => x.i64OffenserUID == kInfo.i64OffenserUID);
		if (index >= 0)
			m_BattleList[index] = kInfo;
		else
			m_BattleList.Add(kInfo);
	}

	public void DeleteBattleList(long i64OffenserUID)
	{
		m_BattleList.RemoveAll(x => x.i64OffenserUID == i64OffenserUID);
	}

	public void ClearBattleInfoList()
	{
		m_BattleList.Clear();
	}

	public List<SIEGEGUILDBATTL_BATTLE_INFO> GetBattleList()
	{
		return m_BattleList;
	}

	/// <summary>
	/// True while someone fights the target player.
	/// </summary>
	public bool CheckBattleIng(long i64DefenserUID)
	{
		return m_BattleList.Exists(x => x.i64DefenserUID == i64DefenserUID);
	}

	/// <summary>
	/// True when a result against the target player is in.
	/// </summary>
	public bool CheckResultInt(long i64DefenserUID)
	{
		return m_ResultList.Exists(x => x.i64DefenserUID == i64DefenserUID);
	}

	/// <summary>
	/// True when the target player can no longer be fought: they left their guild, or the battle
	/// step is over.
	/// </summary>
	public bool CheckFinishBattle(long i64DefenserUID)
	{
		if (m_LeaveUserList.Contains(i64DefenserUID))
			return true;

		return m_eState > SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_END;
	}

	/// <summary>
	/// True when the battle the player is about to start can't be: another battle runs against
	/// the defender, a result against them is in, or they can't be fought any more.
	/// </summary>
	public bool IsBattleStart(long i64OffenserUID, long i64DefenserUID)
	{
		if (m_BattleList.Exists(x => x.i64DefenserUID == i64DefenserUID && x.i64OffenserUID != i64OffenserUID))
			return true;

		return CheckResultInt(i64DefenserUID) || CheckFinishBattle(i64DefenserUID);
	}

	//--------------------------------------------------
	// Result
	/// <summary>
	/// A result came in: the battle it ends is over.
	/// </summary>
	public void AddResult(SIEGEGUILDBATTLE_RESULT_INFO kInfo)
	{
		DeleteBattleList(kInfo.i64AttackerUID);
		AddResultList(kInfo);
	}

	public void AddResultList(SIEGEGUILDBATTLE_RESULT_INFO kInfo)
	{
		int index = m_ResultList.FindIndex(x => x.i64DefenserUID == kInfo.i64DefenserUID && x.i64AttackerUID == kInfo.i64AttackerUID);
		if (index >= 0)
			m_ResultList[index] = kInfo;
		else
			m_ResultList.Add(kInfo);
	}

	public void ClearResultList()
	{
		m_ResultList.Clear();
	}

	public List<SIEGEGUILDBATTLE_RESULT_INFO> GetResultList()
	{
		return m_ResultList;
	}

	/// <summary>
	/// The result at a map position, or null.
	/// </summary>
	private SIEGEGUILDBATTLE_RESULT_INFO GetResultFromPosition(int idx)
	{
		for (int i = 0; i < m_ResultList.Count; ++i)
		{
			if (GetPositionIDX(m_ResultList[i].i64DefenserUID) == idx)
				return m_ResultList[i];
		}
		return null;
	}

	private SIEGEGUILDBATTLE_RESULT_INFO GetResultFromDefenser(long i64DefenserUID)
	{
		return m_ResultList.Find(x => x.i64DefenserUID == i64DefenserUID);
	}

	/// <summary>
	/// The attacker's name: a member of the player's guild, else the name a running battle gives.
	/// </summary>
	public string GetAttackerNickName(long i64AttackerUID)
	{
		NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(i64AttackerUID);
		if (member != null)
			return member.GetCharName();

		SIEGEGUILDBATTL_BATTLE_INFO battle = m_BattleList.Find(x => x.i64OffenserUID == i64AttackerUID);
		if (battle != null)
			return TKString.NEWString(battle.szOffenserNickName);

		return string.Empty;
	}

	public char[] GetAttakerName(int idx)
	{
		SIEGEGUILDBATTLE_RESULT_INFO kInfo = GetResultFromPosition(idx);
		if (kInfo == null)
			return TKString.StringChar(string.Empty);

		return TKString.StringChar(GetAttackerNickName(kInfo.i64AttackerUID));
	}

	public char[] GetDefenserName(int idx)
	{
		SIEGEGUILDBATTLE_RESULT_INFO kInfo = GetResultFromPosition(idx);
		if (kInfo == null)
			return TKString.StringChar(string.Empty);

		return kInfo.szDefenserNickName;
	}

	/// <summary>
	/// The plunder (replay) of the result at a map position; 0 when none.
	/// </summary>
	public long GetPlunderID(int idx)
	{
		SIEGEGUILDBATTLE_RESULT_INFO kInfo = GetResultFromPosition(idx);
		if (kInfo == null)
			return 0;

		return kInfo.i64PlunderID;
	}

	/// <summary>
	/// How much (%) of the target player's castle the result destroyed.
	/// </summary>
	public int GetDestroyPercent(long i64DefenserUID)
	{
		SIEGEGUILDBATTLE_RESULT_INFO kInfo = GetResultFromDefenser(i64DefenserUID);
		if (kInfo == null)
			return 0;

		return kInfo.i32DestroyPercent;
	}

	//--------------------------------------------------
	// Reward
	public void SetReward(int i32Reward)
	{
		m_i32Reward = i32Reward;
	}

	/// <summary>
	/// The reward was given: nothing waits any more.
	/// </summary>
	public void TakeReward(int i32Gold)
	{
		m_i32Reward = Math.Max(0, m_i32Reward - i32Gold);
		IsRewardIng = false;
	}

	public int GetTotalReward()
	{
		return m_i32Reward;
	}

	/// <summary>
	/// The part of the reward won by the guild's attacks: the reward shared out over the guild's
	/// results, as attacker and as defender.
	/// </summary>
	public int GetAttackReward()
	{
		int attackCnt = 0;
		int defenseCnt = 0;
		CountResults(ref attackCnt, ref defenseCnt);
		if (attackCnt + defenseCnt == 0)
			return 0;

		return (int)((long)m_i32Reward * attackCnt / (attackCnt + defenseCnt));
	}

	public int GetDefenseReward()
	{
		return m_i32Reward - GetAttackReward();
	}

	private void CountResults(ref int attackCnt, ref int defenseCnt)
	{
		long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		for (int i = 0; i < m_ResultList.Count; ++i)
		{
			if (m_ResultList[i].i64AttackerGuildID == guildID)
				attackCnt++;
			else if (m_ResultList[i].i64DefenserGuildID == guildID)
				defenseCnt++;
		}
	}
}
