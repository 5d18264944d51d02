using UnityEngine;

/// <summary>
/// One projectile on screen, shown for a hit code of the hit table. Subclasses place and move the
/// bullet objects; the manager updates the active viewers every frame and drops the finished ones.
/// </summary>
public class BulletViewer
{
	public int hitCode;

	public BaseTable.NrHitInfo hitInfo;

	protected bool finished;

	public BulletViewer(int hitCode)
	{
		this.hitCode = hitCode;
		hitInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(hitCode);
	}

	public bool IsFinished
	{
		get
		{
			return finished;
		}
	}

	/// <summary>
	/// Called once by BulletViewManager.Create: takes the bullet objects and starts them.
	/// </summary>
	public virtual void Fire()
	{
	}

	/// <summary>
	/// Called every frame while the viewer is active.
	/// </summary>
	public virtual void Update()
	{
	}

	/// <summary>
	/// Ends the bullet: its objects go back to the manager's pool and the manager drops it.
	/// </summary>
	public virtual void Release()
	{
		finished = true;
	}

	/// <summary>
	/// Takes a bullet object of this hit code from the pool, placed at pos and shown.
	/// </summary>
	protected GameObject TakeBullet(Vector3 pos)
	{
		GameObject go = NrTSingleton<BulletViewManager>.Instance.GetBullet(hitCode);
		if (go != null)
		{
			go.transform.position = pos;
		}
		return go;
	}

	/// <summary>
	/// Flying time from start to end at the table's bullet speed; -1 lets the path use its own time.
	/// </summary>
	protected float FlyTime(Vector3 start, Vector3 end)
	{
		if (hitInfo == null || hitInfo.bulletSpeed <= 0f)
		{
			return -1f;
		}
		return Vector3.Distance(start, end) / hitInfo.bulletSpeed;
	}
}
