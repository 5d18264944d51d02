/*
 * A head-up button for a coin resource. Clicking it selects the territory object's base object on
 * the owning entity.
 */
using UnityEngine;

public class get_resource_coin : HeadUp
{
	private void Start()
	{
		// The click handler is placed on this object itself, not on a child.
		this.CreateEvent<UIButtonEx>(base.gameObject, new EventDelegate.Callback(this.OnClickHeadUp));
	}

	private void Update()
	{
	}

	private void OnClickHeadUp()
	{
		// Looks up TerritoryObject on Owner, the object this head-up is attached to.
		TerritoryObject component = this.Owner.GetComponent<TerritoryObject>();
		if (component == null)
		{
			Debug.LogError("TerritoryObject가 없어요");
		}
		component.BaseObj.Select(true);
	}
}
