using UnityEngine;

/// <summary>
/// A single bullet flying from the attacker to the hit position along the hit's path preset.
/// </summary>
public class BulletNormal : BulletViewer
{
	private Vector3 startPos;

	private Vector3 endPos;

	private GameObject bulletObj;

	public BulletNormal(Vector3 startPos, Vector3 endPos, int hitCode) : base(hitCode)
	{
		this.startPos = startPos;
		this.endPos = endPos;
	}

	public override void Fire()
	{
		bulletObj = TakeBullet(startPos);
		if (bulletObj == null)
		{
			finished = true;
			return;
		}
		if (!VelveVex.Helper.BulletMoveTo(bulletObj, hitInfo.bulletPathName, startPos, endPos, FlyTime(startPos, endPos), Release))
		{
			Release();
		}
	}

	public override void Release()
	{
		if (bulletObj != null)
		{
			VelveVex.Helper.BulletStop(bulletObj);
			NrTSingleton<BulletViewManager>.Instance.RemoveBullet(hitCode, bulletObj);
			bulletObj = null;
		}
		base.Release();
	}
}
