using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A volley of bullets from one attacker, each landing at a random point within radius of the hit
/// position. The hit table's "COUNT" parameter gives the number of bullets.
/// </summary>
public class BulletMultyShot : BulletViewer
{
	// Volley size when the hit row gives no "COUNT".
	private const int DEFAULT_SHOT_COUNT = 3;

	private Vector3 startPos;

	private Vector3 endPos;

	private float radius;

	private List<GameObject> bulletObjs = new List<GameObject>();

	private int flying;

	public BulletMultyShot(Vector3 startPos, Vector3 endPos, float radius, int hitCode) : base(hitCode)
	{
		this.startPos = startPos;
		this.endPos = endPos;
		this.radius = radius;
	}

	public override void Fire()
	{
		float count;
		int shotCount = DEFAULT_SHOT_COUNT;
		if (hitInfo.hitParam.TryGetValue("COUNT", out count) && count >= 1f)
		{
			shotCount = (int)count;
		}
		for (int i = 0; i < shotCount; i++)
		{
			Vector3 hitPos = endPos;
			hitPos.x += Random.Range(-radius, radius);
			hitPos.z += Random.Range(-radius, radius);
			GameObject go = TakeBullet(startPos);
			if (go == null)
			{
				continue;
			}
			bulletObjs.Add(go);
			flying++;
			GameObject shot = go;
			if (!VelveVex.Helper.BulletMoveTo(go, hitInfo.bulletPathName, startPos, hitPos, FlyTime(startPos, hitPos), delegate { OnShotEnd(shot); }))
			{
				OnShotEnd(go);
			}
		}
		if (flying == 0)
		{
			Release();
		}
	}

	private void OnShotEnd(GameObject go)
	{
		if (!bulletObjs.Remove(go))
		{
			return;
		}
		VelveVex.Helper.BulletStop(go);
		NrTSingleton<BulletViewManager>.Instance.RemoveBullet(hitCode, go);
		flying--;
		if (flying <= 0)
		{
			base.Release();
		}
	}

	public override void Release()
	{
		for (int i = bulletObjs.Count - 1; i >= 0; i--)
		{
			OnShotEnd(bulletObjs[i]);
		}
		base.Release();
	}
}
