using System.Collections.Generic;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.COMMON;

/// <summary>
/// The player's conquest: seven target castles to destroy before finishTime. While waiting,
/// finishTime is when the next conquest may start (earlier for gems); while in progress, when
/// this one ends. The reward tier follows the average destruction over the targets
/// (TableConquestInfo of the step).
/// </summary>
public class ConquestWorker : NrTSingleton<ConquestWorker>
{
	private const int MAX_TARGET = 7;
	// A target counts as conquered from this destruction on (ConquestDlg marks it so).
	private const int COMPLETE_PERCENT = 50;

	private class TargetGold
	{
		public int plunderGold;
		public int maxGold;
	}

	public GameDef.eCONQUEST_STATE conquest_state = GameDef.eCONQUEST_STATE.E_CONQUEST_STATE_WAITING;
	public int step = 0;

	private long m_i64FinishTime = 0;
	private int m_nRewardCnt = 0;
	private long m_i64RewardDate = 0;
	private int m_nRewardMax = 0;
	// When the day's rewards are counted again.
	private long m_i64NextResetTime = 0;

	private List<CONQUEST_TARGET_INFO> m_kTargets = new List<CONQUEST_TARGET_INFO>();
	private Dictionary<long, TargetGold> m_kTargetGold = new Dictionary<long, TargetGold>();

	private ConquestWorker()
	{
	}

	/// <summary>
	/// The whole state as the territory's object list brings it.
	/// </summary>
	public void Set(GameDef.eCONQUEST_STATE state, long finishTime, int _step, int rewardCnt, long rewardDate, int rewardMax, long coolTime, long nextResetTime, List<CONQUEST_TARGET_INFO> targets)
	{
		conquest_state = state;
		m_i64FinishTime = finishTime;
		step = _step;
		m_nRewardCnt = rewardCnt;
		m_i64RewardDate = rewardDate;
		m_nRewardMax = rewardMax;
		m_i64NextResetTime = nextResetTime;

		SetTargets(targets);
	}

	public void Start(GameDef.eCONQUEST_STATE state, long finishTime, int _step, List<CONQUEST_TARGET_INFO> targets)
	{
		conquest_state = state;
		m_i64FinishTime = finishTime;
		step = _step;

		SetTargets(targets);
	}

	/// <summary>
	/// The reward was taken: the targets are done with, finishTime is the end of the wait.
	/// </summary>
	public void OnFinished(GameDef.eCONQUEST_STATE state, long finishTime, int rewardCnt, long rewardDate)
	{
		conquest_state = state;
		m_i64FinishTime = finishTime;
		m_nRewardCnt = rewardCnt;
		m_i64RewardDate = rewardDate;

		m_kTargets.Clear();
		m_kTargetGold.Clear();
	}

	private void SetTargets(List<CONQUEST_TARGET_INFO> targets)
	{
		m_kTargets.Clear();
		m_kTargetGold.Clear();
		for (int i = 0; i < targets.Count; ++i)
		{
			if (targets[i] != null)
				m_kTargets.Add(targets[i]);
		}
	}

	public List<CONQUEST_TARGET_INFO> get_conquest_targets()
	{
		return m_kTargets;
	}

	/// <summary>
	/// A battle against a target ended with this destruction and plundered gold.
	/// </summary>
	public void SetTargetInfoUpdate(long targetUID, int plunderGold, int destroyPercent)
	{
		CONQUEST_TARGET_INFO target = GetTarget(targetUID);
		if (target == null)
			return;

		target.destroy_percent = destroyPercent;
		GetTargetGold(targetUID).plunderGold = plunderGold;
	}

	public void SetTargetMaxGold(long targetUID, int maxGold)
	{
		if (GetTarget(targetUID) == null)
			return;

		GetTargetGold(targetUID).maxGold = maxGold;
	}

	public bool isConquestInProess()
	{
		return conquest_state == GameDef.eCONQUEST_STATE.E_CONQUEST_STATE_INPROGESS;
	}

	/// <summary>
	/// The conquest map opens while a conquest runs or its result stands.
	/// </summary>
	public bool checkAvailableConquest()
	{
		return isConquestInProess() || conquest_state == GameDef.eCONQUEST_STATE.READIED;
	}

	public bool CanStart()
	{
		if (isConquestInProess())
			return false;

		long remain = 0;
		GetRemainTimeToStart(ref remain);
		return remain <= 0;
	}

	/// <summary>
	/// Seconds until a conquest may start for free: the wait after the last one, or, when the
	/// day's rewards are used up, the next reset. 0 while one runs.
	/// </summary>
	public void GetRemainTimeToStart(ref long remainTime)
	{
		remainTime = 0;
		if (isConquestInProess())
			return;

		long now = PublicMethod.GetServerCurTime();
		remainTime = m_i64FinishTime - now;

		if (0 < m_nRewardMax && m_nRewardMax <= m_nRewardCnt && remainTime < m_i64NextResetTime - now)
			remainTime = m_i64NextResetTime - now;

		if (remainTime < 0)
			remainTime = 0;
	}

	public int GetCompleteCount()
	{
		int count = 0;
		for (int i = 0; i < m_kTargets.Count; ++i)
		{
			if (m_kTargets[i].destroy_percent >= COMPLETE_PERCENT)
				++count;
		}
		return count;
	}

	/// <summary>
	/// The tier the destruction so far reaches; null below the lowest.
	/// </summary>
	public NrConquestInfo GetReward()
	{
		int sum = 0;
		for (int i = 0; i < m_kTargets.Count; ++i)
			sum += m_kTargets[i].destroy_percent;

		return NrTSingleton<TableConquestInfo>.Instance.GetByPercent(step, sum / MAX_TARGET);
	}

	/// <summary>
	/// The reward can be taken once every target is conquered or the time is up, if the
	/// destruction reaches a tier.
	/// </summary>
	public bool CanReward()
	{
		if (!isConquestInProess())
			return false;

		bool over = (GetCompleteCount() >= MAX_TARGET) || (m_i64FinishTime <= PublicMethod.GetServerCurTime());
		return over && GetReward() != null;
	}

	public void onclick_conquest_start()
	{
		if (checkAvailableConquest())
		{
			UIFormManager.Instance.GetUIForm<ConquestDlg>(ConquestDlg.UI_PREFAB_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None).Open();
			return;
		}

		if (!CanStart())
			return;

		SendStart(0);
	}

	/// <summary>
	/// Starts without waiting; the server takes the gems for the remaining time.
	/// </summary>
	public void onclick_conquest_cash_start()
	{
		if (checkAvailableConquest())
		{
			UIFormManager.Instance.GetUIForm<ConquestDlg>(ConquestDlg.UI_PREFAB_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None).Open();
			return;
		}

		SendStart(1);
	}

	private void SendStart(byte useCash)
	{
		GS_CONQUEST_START_REQ req = new GS_CONQUEST_START_REQ();
		req.useCash = useCash;
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CONQUEST_START_REQ, req);
	}

	/// <summary>
	/// A target castle is named after the conquest and its place on the conquest map.
	/// </summary>
	public string GetCastleName(long targetUID)
	{
		CONQUEST_TARGET_INFO target = GetTarget(targetUID);
		int order = (target != null) ? target.order : 0;
		return string.Format("{0} {1}", ValtaNix.NTextManager.Instance.GetText("pvp", 293), order);
	}

	private CONQUEST_TARGET_INFO GetTarget(long targetUID)
	{
		for (int i = 0; i < m_kTargets.Count; ++i)
		{
			if (m_kTargets[i].userID == targetUID)
				return m_kTargets[i];
		}
		return null;
	}

	private TargetGold GetTargetGold(long targetUID)
	{
		TargetGold gold;
		if (!m_kTargetGold.TryGetValue(targetUID, out gold))
		{
			gold = new TargetGold();
			m_kTargetGold.Add(targetUID, gold);
		}
		return gold;
	}
}
