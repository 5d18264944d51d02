/*
 * Keeps one ActiveStateQueue of per-unit AI orders. The Create methods build the order that suits
 * a unit and enqueue it. Update advances the whole queue once, and DeleteAI empties it, dropping
 * every pending order.
 */
using InHouse.Framework.ActiveState;

public class TerritoryAIBehavior
{
	private ActiveStateQueue aiQue = new ActiveStateQueue();

	public void Update()
	{
		aiQue.Update();
	}

	public void CreateBelongCampAI(CTerritoryUnit unit)
	{
		aiQue.Enqueue(new TerritoryAIBelongCamp(unit, 5f));
	}

	public void CreatePivotTowerAI(CTerritoryUnit unit)
	{
		NDebug.Log("TerritoryAIPivotTower Make");
	}

	public void CreateHuntUnitAI(CHuntUnit unit)
	{
		// Hunt units of kind 6010 get the flying roaming order. Every other hunt kind gets the
		// ground one, and natural objects below are split by the same kind value.
		if (unit.baseObj.kind == 6010)
		{
			aiQue.Enqueue(new TerritoryAIHuntUnitFly(unit));
		}
		else
		{
			aiQue.Enqueue(new TerritoryAIHuntUnit(unit));
		}
	}

	public void CreateNaturalUnitAI(CNaturalObj obj)
	{
		if (obj.GetInfo().i32Kind == 6010)
		{
			aiQue.Enqueue(new TerritoryAIFly_NO(obj));
		}
		else
		{
			aiQue.Enqueue(new TerritoryAINormal_NO(obj));
		}
	}

	public void CreateNaturalWorkerAI(TBaseObj BaseObj, CNaturalObj TartgetObj, int iIDX)
	{
		aiQue.Enqueue(new TerritoryAIWorker_NO(BaseObj, TartgetObj, iIDX));
	}

	public void CreateMerchantAI(CMerchant unit)
	{
		aiQue.Enqueue(new TerritoryAIMerchant(unit));
	}

	public void CreatePoongSanAI(TerritoryPoongSanDog unit)
	{
		aiQue.Enqueue(new TerritoryAIPoongSan(unit));
	}

	public void DeleteAI()
	{
		aiQue.Clear();
	}
}
