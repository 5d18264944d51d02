using BaseTable;
using UnityEngine;

/// <summary>
/// The tutorial quest under way (QuestManager.TutorialInfo): its steps come from
/// TableQuestTutorial. Start begins a tutorial quest at its first step; DoTutorial reports the
/// player's action (the name of the control used) and moves to the next step once the step's
/// checked control has been used (any action, for a step that checks none). The properties read
/// the current step; after the last step the tutorial is over.
/// </summary>
public partial class QuestTutorialInfo
{
	private byte m_byPackageKind = 0;
	private byte m_byGroupKind = 0;
	private short m_sQuestKind = 0;
	private byte m_byStep = 0;
	private NrQuestTutorialInfo m_kStep = null;

	/// <summary>
	/// Set while the arrow pointing at the next quest is shown.
	/// </summary>
	public bool IsShowQuestArrow = false;

	/// <summary>
	/// The attack range of the selected unit, shown by the tutorial.
	/// </summary>
	public float AttackRange = 0f;

	/// <summary>
	/// Where the soldier mover of the tutorial stands.
	/// </summary>
	public Vector3 vSoldierMoverPos = Vector3.zero;

	private NrQuestTutorialInfo Step
	{
		get { return m_kStep; }
	}

	/// <summary>
	/// Begins the tutorial of the quest at its first step; a quest without tutorial steps ends
	/// any tutorial under way.
	/// </summary>
	public void Start( byte packagekind, byte groupkind, short questkind )
	{
		m_byPackageKind = packagekind;
		m_byGroupKind = groupkind;
		m_sQuestKind = questkind;
		m_byStep = 0;
		m_kStep = NrTSingleton<TableQuestTutorial>.Instance.Get( packagekind, groupkind, questkind, m_byStep );
		if ( m_kStep == null )
		{
			m_byStep = 1;
			m_kStep = NrTSingleton<TableQuestTutorial>.Instance.Get( packagekind, groupkind, questkind, m_byStep );
		}
	}

	public void End()
	{
		m_kStep = null;
		m_sQuestKind = 0;
		IsShowQuestArrow = false;
	}

	/// <summary>
	/// True while a tutorial step is under way.
	/// </summary>
	public bool IsTutorial()
	{
		return m_kStep != null;
	}

	/// <summary>
	/// True when the quest has tutorial steps.
	/// </summary>
	public bool IsTutorial( byte packagekind, byte groupkind, short questkind )
	{
		return NrTSingleton<TableQuestTutorial>.Instance.IsTutorial( packagekind, groupkind, questkind );
	}

	public short GetTutoQuestKind()
	{
		return m_sQuestKind;
	}

	/// <summary>
	/// The player used a control (its name; empty for an action without one). The step ends when
	/// it checks no control, or when this is the control it checks.
	/// </summary>
	public void DoTutorial( string controlName = "" )
	{
		if ( m_kStep == null )
			return;

		if ( m_kStep.IsUICheck != 0 && !string.IsNullOrEmpty( m_kStep.CheckControlName ) && m_kStep.CheckControlName != controlName )
			return;

		NextStep();
	}

	void NextStep()
	{
		++m_byStep;
		m_kStep = NrTSingleton<TableQuestTutorial>.Instance.Get( m_byPackageKind, m_byGroupKind, m_sQuestKind, m_byStep );
		if ( m_kStep == null )
			End();
	}

	/// <summary>
	/// Counts the units the step waits for (its check unit kind); the step ends once there are
	/// as many as it asks for.
	/// </summary>
	public void UpdateCheckUnit()
	{
		if ( m_kStep == null || m_kStep.IsCheckUnit == 0 )
			return;

		m_iCheckedUnitNum++;
		if ( m_iCheckedUnitNum >= m_kStep.CheckUnitNum )
		{
			m_iCheckedUnitNum = 0;
			NextStep();
		}
	}

	private int m_iCheckedUnitNum = 0;

	/// <summary>
	/// Hides the arrows the tutorial shows.
	/// </summary>
	public void HideArrow()
	{
		IsShowQuestArrow = false;
	}

	/// <summary>
	/// True when the unit kind is one the step lets the player use.
	/// </summary>
	public bool IsUnitKind( int kind )
	{
		if ( m_kStep == null )
			return false;

		return kind == m_kStep.UnitKind1 || kind == m_kStep.UnitKind2 || kind == m_kStep.UnitKind3 || kind == m_kStep.UnitKind4;
	}

	public bool IsEnableArrow { get { return m_kStep != null && m_kStep.IsEnableArrow != 0; } }
	public bool IsEnableMakeOk { get { return m_kStep != null && m_kStep.IsEnableMakeOk != 0; } }
	public bool IsEnableBuildArrow { get { return m_kStep != null && m_kStep.IsEnableBuildArrow != 0; } }
	public bool IsEnableBuild { get { return m_kStep != null && m_kStep.IsEnableBuild != 0; } }
	public bool IsEnablePickBuilding { get { return m_kStep == null || m_kStep.IsEnablePickBuilding != 0; } }
	public bool IsCheckUnit { get { return m_kStep != null && m_kStep.IsCheckUnit != 0; } }
	public bool IsUnbeatable { get { return m_kStep != null && m_kStep.Is_Unbeatable != 0; } }

	public string UIName { get { return m_kStep != null ? m_kStep.UIName : string.Empty; } }
	public string EnableControl { get { return m_kStep != null ? m_kStep.EnableControlName : string.Empty; } }

	public int BuildKind { get { return m_kStep != null ? m_kStep.BuildKind : 0; } }
	public int BuildSubkind { get { return m_kStep != null ? m_kStep.BuildLevel : 0; } }
	public int BuildPosX { get { return m_kStep != null ? m_kStep.BuildPosX : 0; } }
	public int BuildPosY { get { return m_kStep != null ? m_kStep.BuildPosY : 0; } }
	public int CheckUnitKind { get { return m_kStep != null ? m_kStep.CheckUnitKind : 0; } }
	public int CheckUnitNum { get { return m_kStep != null ? m_kStep.CheckUnitNum : 0; } }
	public int OffenseUnitKind1 { get { return m_kStep != null ? m_kStep.OffenseUnitKind1 : 0; } }
	public int OffenseUnitKind2 { get { return m_kStep != null ? m_kStep.OffenseUnitKind2 : 0; } }
	public int OffenseUnitNum1 { get { return m_kStep != null ? m_kStep.OffenseUnitNum1 : 0; } }
	public int OffenseUnitNum2 { get { return m_kStep != null ? m_kStep.OffenseUnitNum2 : 0; } }
	public int DropUnitKind { get { return m_kStep != null ? m_kStep.DropUnitKind : 0; } }
	public int DestroyBuildHpRate { get { return m_kStep != null ? m_kStep.Destroy_Build_Hp_Rate : 0; } }
}
