/*
 * Keeps simplified paths keyed by start and end grid points, each expiring lifeTIme seconds after
 * insertion. Add stores a pooled copy in a dictionary for lookup and in a queue in insertion
 * order. RemoveTimeOutPath drains that queue from the oldest entry and stops at the first still
 * fresh one. TryGet returns the stored list itself, which goes back to the pool on expiry or
 * Clear.
 */
namespace NavMeshPlus.Plugin
{
	using System.Collections.Generic;
	using UnityEngine;
	using Core.Memory;

	public class PathCache
	{
		class Item
		{
			public float time;
			public long  keyGrid;
			public List<Vector3d> paths;
		}

		public bool usePathCache;
		public float lifeTIme = 15f;

		private ObjectPool<Item> itemPool;
		private ObjectPool<List<Vector3d>> pathsPool;

		private Queue<Item>               queTimeoutItems = new Queue<Item>();
		private Dictionary<long, Item>    dicPathItems = new Dictionary<long, Item>();
		private int dbgHitCnt;
		/// <summary>
		/// Starts at 1 so the hit ratio in ToString never divides by zero.
		/// </summary>
		private float dbgTotReq = 1f;

		public PathCache(int poolSize)
		{
			itemPool = new ObjectPool<Item>(poolSize);
			pathsPool = new ObjectPool<List<Vector3d>>(poolSize);
		}

		public override string ToString()
		{
			return string.Format("PathCache Q: {0} Hit: {1:0.#}% = {2}/{3}", queTimeoutItems.Count, (dbgHitCnt / dbgTotReq) * 100f, dbgHitCnt, dbgTotReq);
		}

		public void Add(Point beg, Point end, ref List<Vector3d> pathList)
		{
			if(!usePathCache || pathList.Count <= 0)
			{
				return;
			}
			
			//copy
			List<Vector3d> copiedPaths = pathsPool.Acquire();
			copiedPaths.Clear();
			copiedPaths.AddRange(pathList);

			// if exist same key. reject
			Item recentItem;
			// The first path stored for a key stays; a later one is dropped and its copy returned
			// to the pool.
			if(dicPathItems.TryGetValue(MakeKey(beg, end), out recentItem))
			{
				pathsPool.Release(copiedPaths);
				return;
			}

			// create
			Item item = itemPool.Acquire();
			item.time = Time.time;
			item.keyGrid = MakeKey(beg, end);
			item.paths = copiedPaths;
			if(item.paths == null || item.paths.Count == 0)
				MPLOG.LogError("======== ADD path null or 0");
			
			dicPathItems.Add(item.keyGrid, item);
			queTimeoutItems.Enqueue(item);
		}

		public List<Vector3d> TryGet(Point beg, Point end)
		{
			dbgTotReq++;

			Item item;
			// The request is counted even when caching is off.
			if(usePathCache == true && dicPathItems.TryGetValue(MakeKey(beg, end), out item))
			{
				dbgHitCnt++;
				if(item.paths == null || item.paths.Count == 0)
					MPLOG.LogError("======== GET path null or 0");
				
				return item.paths;
			}

			return null;
		}

		public void RemoveTimeOutPath()
		{
			while(queTimeoutItems.Count > 0)
			{
				Item item = queTimeoutItems.Peek();
				if((Time.time - item.time) < lifeTIme)
				{
					break;
				}

				pathsPool.Release(item.paths);
				dicPathItems.Remove(item.keyGrid);
				itemPool.Release(queTimeoutItems.Dequeue());
			}
		}

		public void Clear()
		{
			while(queTimeoutItems.Count > 0)
			{
				Item item = queTimeoutItems.Dequeue();
				pathsPool.Release(item.paths);
				itemPool.Release(item);
			}
			queTimeoutItems.Clear();
			dicPathItems.Clear();
		}

		private long MakeKey(Point beg, Point end)
		{
			// Packs each coordinate into 16 bits: beg (1,2) and end (3,4) give
			// (1<<48)+(2<<32)+(3<<16)+4. Keys stay distinct while every coordinate lies in
			// 0..65535.
			return ((long)beg.x << 48) + ((long)beg.y << 32) + ((long)end.x << 16) + end.y;
		}
	}
}
