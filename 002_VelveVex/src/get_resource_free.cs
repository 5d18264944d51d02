/*
 * A head-up button for free collection. Clicking it starts a cash-use action for the owning
 * territory object's base index.
 */
using UnityEngine;

public class get_resource_free : HeadUp
{
	private void Start()
	{
		this.CreateEvent<UIButtonEx>(base.gameObject, new EventDelegate.Callback(this.OnClickHeadUp));
	}

	private void OnClickHeadUp()
	{
		TerritoryObject component = this.Owner.GetComponent<TerritoryObject>();
		if (component == null)
		{
			Debug.LogError("TerritoryObject가 없어요");
		}
		// The base object's IDX tells TerritoryWorker which building the cash-use action is for.
		NrTSingleton<TerritoryWorker>.Instance.UseCashProgress(component.BaseObj.IDX);
	}
}
