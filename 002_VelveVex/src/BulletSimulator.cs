using UnityEngine;

/// <summary>
/// Shows a bullet of the battle simulator: the object follows the simulated bullet's position
/// every frame and goes when the simulator drops the bullet.
/// </summary>
public class BulletSimulator : BulletViewer
{
	private Simulator.BattleBullet bullet;

	private GameObject bulletObj;

	public BulletSimulator(int hitCode, Simulator.BattleBullet bullet) : base(hitCode)
	{
		this.bullet = bullet;
	}

	public override void Fire()
	{
		bulletObj = TakeBullet(bullet.bulletPosition.unityVector3);
		if (bulletObj == null)
		{
			finished = true;
		}
	}

	public override void Update()
	{
		if (finished)
		{
			return;
		}
		if (bullet.result == Simulator.STATE_BULLET.REMOVE)
		{
			Release();
			return;
		}
		Vector3 pos = bullet.bulletPosition.unityVector3;
		Vector3 prev = bulletObj.transform.position;
		if (pos != prev)
		{
			bulletObj.transform.LookAt(pos);
		}
		bulletObj.transform.position = pos;
	}

	public override void Release()
	{
		if (bulletObj != null)
		{
			NrTSingleton<BulletViewManager>.Instance.RemoveBullet(hitCode, bulletObj);
			bulletObj = null;
		}
		base.Release();
	}
}
