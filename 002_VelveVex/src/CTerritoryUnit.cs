using UnityEngine;

/// <summary>
/// One unit of the player's territory: its kind, the camp building it belongs to and, while the
/// territory scene shows it, its scene object (baseObj) with the AI that walks it to its camp and
/// keeps it there. A unit sent to a full camp (disappear_arrive_camp) walks there and vanishes;
/// one that must move (movecamp) walks to the camp before it idles.
/// </summary>
public class CTerritoryUnit
{
	private int m_iKind;
	private CTerritoryBuilding m_kCamp = null;
	private bool m_bDisappearArriveCamp = false;
	private bool m_bMoveCamp = false;
	private TerritoryAIBehavior m_kAI = null;

	public TBaseObj baseObj = null;

	public int Kind
	{
		get { return m_iKind; }
	}

	public CTerritoryUnit(int kind)
	{
		m_iKind = kind;
	}

	/// <summary>
	/// Takes the scene object made for this unit and starts its AI.
	/// </summary>
	public void Create(TBaseObj obj)
	{
		Destroy();

		baseObj = obj;
		if (baseObj == null)
			return;

		m_kAI = new TerritoryAIBehavior();
		if (baseObj.baseGO != null)
		{
			TerritoryAIController controller = baseObj.baseGO.GetComponent<TerritoryAIController>();
			if (controller == null)
			{
				controller = baseObj.baseGO.AddComponent<TerritoryAIController>();
			}
			controller.unit = this;
		}

		if (m_kCamp != null)
		{
			m_kAI.CreateBelongCampAI(this);
		}
	}

	/// <summary>
	/// Removes the scene object and stops the AI; the unit itself stays counted.
	/// </summary>
	public void Destroy()
	{
		if (m_kAI != null)
		{
			m_kAI.DeleteAI();
			m_kAI = null;
		}

		if (baseObj != null)
		{
			if (baseObj.baseGO != null)
			{
				TerritoryAIController controller = baseObj.baseGO.GetComponent<TerritoryAIController>();
				if (controller != null)
				{
					controller.unit = null;
				}
			}
			baseObj.Remove();
			baseObj = null;
		}
	}

	public void Update()
	{
		if (m_kAI != null)
		{
			m_kAI.Update();
		}
	}

	public void SetCamp(CTerritoryBuilding camp, bool disappear_arrive_camp, bool movecamp)
	{
		m_kCamp = camp;
		m_bDisappearArriveCamp = disappear_arrive_camp;
		m_bMoveCamp = movecamp;

		// A unit already on the scene starts over toward its new camp.
		if (m_kAI != null && m_kCamp != null)
		{
			m_kAI.DeleteAI();
			m_kAI.CreateBelongCampAI(this);
		}
	}

	public CTerritoryBuilding GetCamp()
	{
		return m_kCamp;
	}

	public void ResetCamp()
	{
		m_kCamp = null;
		m_bDisappearArriveCamp = false;
		m_bMoveCamp = false;
	}

	public bool IsDisappearArriveCamp()
	{
		return m_bDisappearArriveCamp;
	}

	public bool IsMoveCamp()
	{
		return m_bMoveCamp;
	}

	public int MoveTo(Vector3 pos, bool usePathFind)
	{
		if (baseObj == null)
			return 0;

		return baseObj.MoveTo(pos, usePathFind);
	}
}
