using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the bullets on screen: updates the active viewers every frame and pools the bullet
/// objects per hit code, so a finished bullet's object is shown again by the next shot.
/// </summary>
public class BulletViewManager
{
	private const string BULLET_PREFAB_PATH = "Prefabs/Effects/{0}";

	private List<BulletViewer> activeBullets = new List<BulletViewer>();

	private Dictionary<int, Queue<GameObject>> bulletPool = new Dictionary<int, Queue<GameObject>>();

	private List<GameObject> allBullets = new List<GameObject>();

	private GameObject root;

	private BulletViewManager()
	{
	}

	public int ActiveCount
	{
		get
		{
			return activeBullets.Count;
		}
	}

	public void Create(BulletViewer bullet)
	{
		if (bullet == null)
		{
			return;
		}
		activeBullets.Add(bullet);
		bullet.Fire();
	}

	public void Update()
	{
		BulletViewer[] bullets = activeBullets.ToArray();
		for (int i = 0; i < bullets.Length; i++)
		{
			if (!bullets[i].IsFinished)
			{
				bullets[i].Update();
			}
		}
		activeBullets.RemoveAll(b => b.IsFinished);
	}

	/// <summary>
	/// A pooled object of this hit code, or a new one made from the hit's bullet prefab; null when
	/// the prefab cannot be loaded.
	/// </summary>
	public GameObject GetBullet(int hitCode)
	{
		Queue<GameObject> queue;
		if (bulletPool.TryGetValue(hitCode, out queue))
		{
			while (queue.Count > 0)
			{
				GameObject pooled = queue.Dequeue();
				if (pooled != null)
				{
					pooled.SetActive(true);
					return pooled;
				}
			}
		}
		BaseTable.NrHitInfo info = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(hitCode);
		if (info == null || info.bulletPrefName == "NONE")
		{
			return null;
		}
		GameObject prefab = Resources.Load<GameObject>(string.Format(BULLET_PREFAB_PATH, info.bulletPrefName));
		if (prefab == null)
		{
			return null;
		}
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go == null)
		{
			return null;
		}
		if (root == null)
		{
			root = new GameObject("BulletRoot");
		}
		go.transform.parent = root.transform;
		go.SetActive(true);
		allBullets.Add(go);
		return go;
	}

	/// <summary>
	/// Hides the object and keeps it for the next bullet of this hit code.
	/// </summary>
	public void RemoveBullet(int hitCode, GameObject go)
	{
		if (go == null)
		{
			return;
		}
		go.SetActive(false);
		Queue<GameObject> queue;
		if (!bulletPool.TryGetValue(hitCode, out queue))
		{
			queue = new Queue<GameObject>();
			bulletPool.Add(hitCode, queue);
		}
		if (!queue.Contains(go))
		{
			queue.Enqueue(go);
		}
	}

	/// <summary>
	/// Ends every bullet on screen; their objects stay pooled.
	/// </summary>
	public void RemoveAllActiveBullet()
	{
		BulletViewer[] bullets = activeBullets.ToArray();
		activeBullets.Clear();
		for (int i = 0; i < bullets.Length; i++)
		{
			bullets[i].Release();
		}
	}

	/// <summary>
	/// Ends every bullet and destroys all pooled objects (on leaving the battle scenes).
	/// </summary>
	public void RemoveAllBullet()
	{
		RemoveAllActiveBullet();
		for (int i = 0; i < allBullets.Count; i++)
		{
			if (allBullets[i] != null)
			{
				Object.Destroy(allBullets[i]);
			}
		}
		allBullets.Clear();
		bulletPool.Clear();
		if (root != null)
		{
			Object.Destroy(root);
			root = null;
		}
	}
}
