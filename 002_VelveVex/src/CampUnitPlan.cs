using System.Collections.Generic;

/// <summary>
/// The player's defence plan for the camps of the territory, by camp building id: the share of
/// each unit kind a camp is filled with (CampUnitData) and the general posted to it
/// (CampGeneralData). The game server sends the plan (GS_CAMPUNITPLAN_NFY) and confirms general
/// moves; the deployers fill the camps from it.
/// </summary>
public class CampUnitPlan : NrTSingleton<CampUnitPlan>
{
    private Dictionary<long, List<CampUnitData>> m_kUnitPlans = new Dictionary<long, List<CampUnitData>>();
    private Dictionary<long, CampGeneralData> m_kGeneralPlans = new Dictionary<long, CampGeneralData>();

    private CampUnitPlan()
    {
    }

    public Dictionary<long, List<CampUnitData>> GetCampUnitDatas()
    {
        return m_kUnitPlans;
    }

    public Dictionary<long, CampGeneralData> GetCampGeneralInfo()
    {
        return m_kGeneralPlans;
    }

    /// <summary>
    /// The plan of one camp; empty when the camp has none.
    /// </summary>
    public List<CampUnitData> GetCampUnitData(long campid)
    {
        List<CampUnitData> plan;
        if (!m_kUnitPlans.TryGetValue(campid, out plan))
        {
            plan = new List<CampUnitData>();
        }
        return plan;
    }

    /// <summary>
    /// The whole plan as the server sent it replaces the one held.
    /// </summary>
    public void UpdateCampUnitPlanFormServer(Dictionary<long, List<CampUnitData>> unitPlans, Dictionary<long, CampGeneralData> generalPlans)
    {
        m_kUnitPlans = unitPlans ?? new Dictionary<long, List<CampUnitData>>();
        m_kGeneralPlans = generalPlans ?? new Dictionary<long, CampGeneralData>();
    }

    /// <summary>
    /// The generals of two camps after a move (GS_CAMPUNITPLAN_GENERAL_SET_ACK); a kind of 0 or
    /// less leaves the camp without a general.
    /// </summary>
    public void SetCampGeneralInfo(int campid1, int unitkind1, int campid2, int unitkind2)
    {
        SetCampGeneral(campid1, unitkind1);
        SetCampGeneral(campid2, unitkind2);
    }

    private void SetCampGeneral(long campid, int generalkind)
    {
        if (campid <= 0)
        {
            return;
        }
        if (generalkind <= 0)
        {
            m_kGeneralPlans.Remove(campid);
            return;
        }
        CampGeneralData general;
        if (!m_kGeneralPlans.TryGetValue(campid, out general))
        {
            general = new CampGeneralData();
            m_kGeneralPlans.Add(campid, general);
        }
        general.generalkind = generalkind;
    }

    /// <summary>
    /// The player's edit of one camp's plan; the plan keeps its own copies of the lines.
    /// </summary>
    public void ChangeCampUnitData(long campid, List<CampUnitData> datas)
    {
        List<CampUnitData> plan = new List<CampUnitData>(datas.Count);
        foreach (CampUnitData data in datas)
        {
            plan.Add(new CampUnitData(data.kind, data.rate));
        }
        m_kUnitPlans[campid] = plan;
    }

    /// <summary>
    /// Brings the plan in line with the territory after camps or generals changed: plans of camps
    /// (beacon towers included) that no longer stand are dropped, and so are postings of generals
    /// the player no longer owns.
    /// </summary>
    public void UpdateCampUnitPlanFromTerritory()
    {
        CTerritory territory = NrTSingleton<CTerritory>.Instance;

        HashSet<long> campIds = new HashSet<long>();
        List<CTerritoryBuilding> camps = territory.GetCampBuildings(false, false, false, true);
        if (camps != null)
        {
            foreach (CTerritoryBuilding camp in camps)
            {
                campIds.Add(camp.IDX);
            }
        }

        HashSet<int> generalKinds = new HashSet<int>();
        foreach (CTerritoryUnitGroup general in territory.GetGeneralList())
        {
            generalKinds.Add(general.kind);
        }

        foreach (long campid in new List<long>(m_kUnitPlans.Keys))
        {
            if (!campIds.Contains(campid))
            {
                m_kUnitPlans.Remove(campid);
            }
        }
        foreach (KeyValuePair<long, CampGeneralData> posting in new List<KeyValuePair<long, CampGeneralData>>(m_kGeneralPlans))
        {
            if (!campIds.Contains(posting.Key) || !generalKinds.Contains(posting.Value.generalkind))
            {
                m_kGeneralPlans.Remove(posting.Key);
            }
        }
    }
}
