using UnityEngine;

/// <summary>
/// The watch tower's beam: one object whose BulletViewController_WatchTower follows the tower and
/// its target until the tower stops firing.
/// </summary>
public class BulletTargetWatchTower : BulletViewer
{
	private Transform startPos;

	private Transform targetPos;

	private BulletViewController_WatchTower control;

	public BulletTargetWatchTower(Transform startPos, Transform targetPos, int hitCode) : base(hitCode)
	{
		this.startPos = startPos;
		this.targetPos = targetPos;
	}

	public override void Fire()
	{
		GameObject go = TakeBullet(startPos.position);
		if (go == null)
		{
			finished = true;
			return;
		}
		control = go.GetComponent<BulletViewController_WatchTower>();
		if (control == null)
		{
			control = go.AddComponent<BulletViewController_WatchTower>();
		}
		control.disableObject = false;
		control.Fire(startPos, targetPos, hitCode);
	}

	public void ChangeTarget(Transform target)
	{
		targetPos = target;
		if (control != null)
		{
			control.ChangeTarget(target);
		}
	}

	/// <summary>
	/// The beam lingers for a moment and then removes itself (BulletViewController_WatchTower.FireEnd).
	/// </summary>
	public override void Release()
	{
		if (control != null)
		{
			control.FireEnd();
			control = null;
		}
		base.Release();
	}
}
