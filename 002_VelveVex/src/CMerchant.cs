/*
 * Spawns a merchant unit on a random passable territory cell and keeps the unit's handle, its
 * merchant AI and its info record together. CraeteObject does the setup in order: it creates the
 * unit, binds the AI, adds a box collider and a MerchantController that points back to this
 * object, then plays the merchant music. Update only forwards to the AI each tick. check_cell is a
 * standalone test of whether a map position counts as an escape cell.
 */
using UnityEngine;

public class CMerchant
{

    public struct tMerchantInfo
    {
        public long             i64UID;
        public long             i64Elimination;
    };

    private TUnitObj            m_UnitObj;
    private tMerchantInfo       m_tMerchantInfo;
    private MerchantController  m_Controller;
    /// <summary>
    /// Created together with the instance, but bound to this merchant only by CreateMerchantAI
    /// inside CraeteObject. Update forwards to it whether or not that has run.
    /// </summary>
    private TerritoryAIBehavior aiBehavior = new TerritoryAIBehavior();

    //---------------------------------------------------------------------------------------------------
    //---------------------------------------------------------------------------------------------------
    public CMerchant()
    {
    }

    /// <summary>
    /// Only stores the info record; no unit exists until CraeteObject is called.
    /// </summary>
    public CMerchant( tMerchantInfo MerchantInfo)
    {
        m_tMerchantInfo = MerchantInfo;
    }

    //---------------------------------------------------------------------------------------------------
    //---------------------------------------------------------------------------------------------------
    public TUnitObj GetUnitObj()
    {
        return m_UnitObj;
    }

    //---------------------------------------------------------------------------------------------------
    //---------------------------------------------------------------------------------------------------
    public void CraeteObject()
    {
        MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetRandomCell(MapCell.eCELLATB.PASS_ATB);

        // With no passable cell, nothing is created: m_UnitObj stays null and no AI binding,
        // collider or controller is added.
        if (cell == null)
            return;

        //unit object 생성
        TBaseObj obj = TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, -1, cell.X, cell.Y, 1046, 0, 1, true, true, 1);
        // The explicit cast throws if CreateUnit returns a TBaseObj that is not a TUnitObj.
        m_UnitObj = (TUnitObj)obj;

        // m_UnitObj is assigned first, so GetUnitObj already returns the new unit while the AI is
        // being created.
        aiBehavior.CreateMerchantAI( this );

        BoxCollider box = obj.baseGO.AddComponent<BoxCollider>();
        // A 1×2×1 box centred at height 1.5 spans heights 0.5 to 2.5 above the unit's base object.
        box.size = new Vector3( 1, 2, 1 );
        box.center = new Vector3( 0, 1.5f, 0 );
        m_Controller = obj.baseGO.AddComponent<MerchantController>();
        m_Controller.SetUnitObj( this );
        AudioManager.Instance.PlayBGMSet( "merchant_show", false );
    }

    //---------------------------------------------------------------------------------------------------
    //---------------------------------------------------------------------------------------------------
    public tMerchantInfo GetMerchantInfo()
    {
        return m_tMerchantInfo;
    }

    //---------------------------------------------------------------------------------------------------
    //---------------------------------------------------------------------------------------------------
    public void Update( )
    {
        aiBehavior.Update();
    }

    /// <summary>
    /// Returns true only when the cell exists, IsInside holds and the cell carries ESCAPE_ATB; any
    /// failed check returns false.
    /// </summary>
    public bool check_cell( float x, float y )
    {
        MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell( x, y );

        if (cell == null)
            return false;

        if (!cell.IsInside() )
            return false;

        if (!cell.IsATB(MapCell.eCELLATB.ESCAPE_ATB))
            return false;

        return true;
    }
}
