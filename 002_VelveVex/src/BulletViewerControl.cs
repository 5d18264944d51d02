using UnityEngine;

/// <summary>
/// Script on a bullet object that drives the bullet itself; Remove hands the object back.
/// </summary>
public class BulletViewerControl : MonoBehaviour
{
	public virtual void Remove()
	{
		gameObject.SetActive(false);
	}
}
