/*
 * Pools and spawns short-lived effect objects under one root that persists across scenes. Each
 * prefab path is loaded once, cloned into a hidden template and cached under its lower-cased path.
 * The Make variants then take an object from that path's queue or clone the template, place it,
 * attach an InstantObject with its lifetime and restart its sprite animations. Remove and
 * RemoveWideMagic deactivate an object and queue it for reuse. Hit effects are counted both in
 * total and per whole-unit x/z cell, so Make can refuse new hits once both counts pass their
 * limits; the Remove methods lower the counts again.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class InstantObjectManager
{
	/// <summary>
	/// Cell key for the effect counters. Casting the floats to int truncates toward zero, so x 3.1
	/// and 3.9 share cell 3, and -0.5 and 0.5 both fall in cell 0. As a dictionary key it relies on
	/// the default struct equality of its two fields.
	/// </summary>
	private struct Point
	{
		private int x;

		private int y;

		public Point(float _x, float _y)
		{
			x = (int)_x;
			y = (int)_y;
		}

		public Point(int _x, int _y)
		{
			x = _x;
			y = _y;
		}

		public override string ToString()
		{
			return x.ToString() + " " + y.ToString();
		}
	}

	private const float limitFPS = 10f;

	/// <summary>
	/// Filled lazily by GetRoot.
	/// </summary>
	private static GameObject root;

	private static GameObject cacheRoot;

	/// <summary>
	/// Hidden template per prefab path, keyed by the lower-cased path so lookups ignore case.
	/// </summary>
	private static Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();

	/// <summary>
	/// Inactive pooled objects per prefab path, keyed by the path exactly as passed and so
	/// case-sensitive, unlike prefabCache.
	/// </summary>
	private static Dictionary<string, Queue<GameObject>> objectQueue = new Dictionary<string, Queue<GameObject>>();

	/// <summary>
	/// Live counted effects per x/z cell; the Make methods add and raise entries and the Remove
	/// methods lower them.
	/// </summary>
	private static Dictionary<Point, int> effectPositionCount = new Dictionary<Point, int>();

	private static int m_iMaxCellEffectNum;

	private static int m_iMaxHitEffectNUm;

	/// <summary>
	/// Total counted effects currently out. Make raises it for hit paths, and the wide-magic and
	/// active-string makers raise it for every path; Remove lowers it for hit paths and
	/// RemoveWideMagic lowers it always.
	/// </summary>
	private static int hit_Effect_Cnt;

	/// <summary>
	/// When true, every maker and PreLoad return without creating anything.
	/// </summary>
	public static bool disable = false;

	private static string EffectPackRootName = "effect_root_pack";

	/// <summary>
	/// One shared object per path for MakeSingle; what is stored is the cached template itself, not
	/// a clone.
	/// </summary>
	private static Dictionary<string, GameObject> singleObjects = new Dictionary<string, GameObject>();

	public static string EffectPack_RootName => EffectPackRootName;

	/// <summary>
	/// Looks for an existing root by name before creating one, so the root is not duplicated and
	/// survives scene loads. The lookup runs whenever the cached reference compares equal to null,
	/// which in Unity also holds for a destroyed object.
	/// </summary>
	public static GameObject GetRoot()
	{
		if (root == null)
		{
			root = GameObject.Find("@InstantObject");
			if (root == null)
			{
				root = new GameObject("@InstantObject");
				Object.DontDestroyOnLoad(root);
			}
		}
		return root;
	}

	/// <summary>
	/// Returns the hidden template for a path, loading it on first use. Paths containing Interface
	/// are moved under Prefabs/UI before the cache lookup, so the rewritten path is the cache key.
	/// The template is parked at y -100, kept across scenes and deactivated, so its clones also
	/// start inactive until a maker activates them.
	/// </summary>
	private static GameObject GetPrefab(string pref, TsLoadRequest.LoadType loadType)
	{
		if (pref.Contains("Interface"))
		{
			pref = $"Prefabs/UI/{pref}";
		}
		GameObject prefabCaching = GetPrefabCaching(pref);
		// The bool cast uses Unity's object test, so a destroyed cached template counts as missing
		// and is loaded again.
		if ((bool)prefabCaching)
		{
			return prefabCaching;
		}
		Object @object = null;
		@object = TsLoaderManager.Instance.Load_Object(pref, loadType);
		if (@object == null)
		{
			NDebug.LogError($"Resourcese Load Failed This Path Checking = {pref}");
			return null;
		}
		GameObject gameObject = Object.Instantiate(@object) as GameObject;
		gameObject.transform.parent = GetRoot().transform;
		gameObject.transform.position = new Vector3(0f, -100f, 0f);
		Object.DontDestroyOnLoad(gameObject);
		gameObject.SetActive(false);
		AddPrefabCaching(pref, gameObject);
		return gameObject;
	}

	/// <summary>
	/// A live entry already stored under the key is kept; the new object is then neither stored nor
	/// reparented. A missing or destroyed entry is replaced.
	/// </summary>
	public static void AddPrefabCaching(string strKey, GameObject go)
	{
		strKey = strKey.ToLower();
		if (!prefabCache.ContainsKey(strKey) || prefabCache[strKey] == null)
		{
			prefabCache[strKey] = go;
			go.transform.parent = GetRoot().transform;
		}
	}

	private static GameObject GetPrefabCaching(string strKey)
	{
		strKey = strKey.ToLower();
		if (prefabCache.ContainsKey(strKey))
		{
			return prefabCache[strKey];
		}
		return null;
	}

	/// <summary>
	/// Prefers a pooled object. A queued entry that has since been destroyed is dropped, and the
	/// method falls through to cloning the template. Returns null when no template can be loaded.
	/// </summary>
	private static GameObject GetObject(string prefName, TsLoadRequest.LoadType loadType)
	{
		GameObject gameObject = null;
		if (objectQueue.ContainsKey(prefName) && objectQueue[prefName].Count > 0)
		{
			gameObject = objectQueue[prefName].Dequeue();
			if (gameObject != null)
			{
				return gameObject;
			}
		}
		GameObject prefab = GetPrefab(prefName, loadType);
		if (prefab != null)
		{
			gameObject = (Object.Instantiate(prefab) as GameObject);
			if (null == gameObject)
			{
				NDebug.LogError("(Instantiate)instant object manager .. object is nul. prefabname;{0}", prefName);
			}
		}
		return gameObject;
	}

	/// <summary>
	/// Cell limit read by Make's hit check; it stays 0 until set.
	/// </summary>
	public static int MAX_CELL_IN_EFFECT_NUM
	{
		get
		{
			return m_iMaxCellEffectNum;
		}
		set
		{
			m_iMaxCellEffectNum = value;
		}
	}

	/// <summary>
	/// Total hit limit read by Make's hit check; it stays 0 until set.
	/// </summary>
	public static int MAX_HIT_EFFECT_NUM
	{
		get
		{
			return m_iMaxHitEffectNUm;
		}
		set
		{
			m_iMaxHitEffectNUm = value;
		}
	}

	public static GameObject Make(string pref, Vector3 pos, float lifetime, GameObject parent, Vector3 vScale)
	{
		return Make(pref, pos, lifetime, parent, vScale, 1f);
	}

	public static GameObject Make(string pref, Vector3 pos, float lifetime, GameObject parent, Vector3 vScale, float angle)
	{
		// Scale is passed as 0 here, so the size comes from vScale.
		return Make(pref, pos, lifetime, 0f, parent, vScale, angle, 0f, fps_check: true, useFow: true, useTk2dSprite: true);
	}

	public static GameObject Make(string pref, Vector3 pos, float lifetime, GameObject parent)
	{
		return Make(pref, pos, lifetime, parent, 1f);
	}

	public static GameObject Make(string pref, Vector3 pos, float lifetime, GameObject parent, float scale)
	{
		return Make(pref, pos, lifetime, parent, scale, fps_check: false);
	}

	public static GameObject Make(string pref, Vector3 pos, float lifetime, GameObject parent, float scale, bool fps_check)
	{
		return Make(pref, pos, lifetime, 0f, parent, scale, fps_check);
	}

	public static GameObject Make(string pref, Vector3 pos, float lifetime, float endTime, GameObject parent, float scale, bool fps_check)
	{
		// Passing Vector3.zero as vScale makes the full Make use the uniform scale instead.
		return Make(pref, pos, lifetime, endTime, parent, Vector3.zero, 0f, scale, fps_check, useFow: true, useTk2dSprite: true);
	}

	/// <summary>
	/// Applies its checks in order: disabled, an empty or "0" path, FPS at or below 10 when
	/// fps_check is set, the hit caps, and fog. Any failure returns null before an object is taken.
	/// After a successful spawn it raises the counters, places and scales the object, arms its
	/// InstantObject and starts its animations. It then raises the start event and plays any
	/// matching sound.
	/// </summary>
	public static GameObject Make(string pref, Vector3 pos, float lifetime, float endTime, GameObject parent, Vector3 vScale, float angle, float scale, bool fps_check, bool useFow, bool useTk2dSprite = true)
	{
		if (disable)
		{
			return null;
		}
		if (pref == string.Empty || pref == "0")
		{
			return null;
		}
		if (fps_check && Fps.GetFPS() <= 10f)
		{
			return null;
		}
		// Uses x and z only, so effects stacked vertically share a cell.
		Point key = new Point(pos.x, pos.z);
		// A new cell starts at 1 and is incremented once its object is made, so its first hit
		// leaves it at 2. The refusal needs both the total and the cell count over their limits.
		if (pref.Contains("hit"))
		{
			if (!effectPositionCount.ContainsKey(key))
			{
				effectPositionCount.Add(key, 1);
			}
			else if (hit_Effect_Cnt > MAX_HIT_EFFECT_NUM && effectPositionCount[key] > MAX_CELL_IN_EFFECT_NUM)
			{
				// Example: with MAX_HIT_EFFECT_NUM 20 and MAX_CELL_IN_EFFECT_NUM 3, a hit in a
				// cell holding 4 while 21 hits are out is refused. If either count is at or below
				// its limit, the hit goes ahead. A cell seen for the first time is never refused.
				return null;
			}
		}
		// When the fog is active, effects on hidden ground or attached to a hidden renderer are
		// dropped. The hit counters are raised only once an object has been made.
		if (useFow && FOWSystem.instance != null && FOWSystem.instance.activateFog)
		{
			if (!FOWSystem.instance.IsVisible(pos))
			{
				return null;
			}
			if (parent != null)
			{
				FOWRenderers component = parent.GetComponent<FOWRenderers>();
				if (component != null && !component.isVisible)
				{
					return null;
				}
			}
		}
		// A replay room loads through Resources; in every other case None is passed to the loader.
		TsLoadRequest.LoadType loadType = TsLoadRequest.LoadType.None;
		if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.RT_REPLAY)
		{
			loadType = TsLoadRequest.LoadType.Resources;
		}
		GameObject gameObject = GetObject(pref, loadType);
		if (gameObject == null)
		{
			return null;
		}
		if (pref.Contains("hit"))
		{
			// The key exists here because the hit branch above added it when it was missing.
			effectPositionCount[key]++;
			hit_Effect_Cnt++;
		}
		gameObject.transform.position = pos;
		// Every object goes under the root first and moves under parent only when one is given.
		gameObject.transform.parent = GetRoot().transform;
		if (vScale == Vector3.zero)
		{
			gameObject.transform.localScale = new Vector3(scale, scale, scale);
		}
		else
		{
			gameObject.transform.localScale = vScale;
		}
		// An angle of 0 leaves the rotation the object already has, which for a pooled object is
		// whatever it carried last.
		if (angle != 0f)
		{
			gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
		}
		if (parent != null)
		{
			gameObject.transform.parent = parent.transform;
		}
		InstantObject instantObject = NkUtil.GuarranteeComponent<InstantObject>(gameObject);
		// Set runs before SetActive, so the component already holds its lifetime and path when the
		// object turns on.
		instantObject.Set(_useCache: true, lifetime, pref, endTime);
		gameObject.SetActive(true);
		if (useTk2dSprite)
		{
			// Each animator is rewound before Play, so a pooled object starts its clip from the
			// first frame rather than where it stopped.
			tk2dSpriteAnimator[] componentsInChildren = gameObject.GetComponentsInChildren<tk2dSpriteAnimator>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].StopAndResetFrame();
				componentsInChildren[i].Play();
			}
		}
		EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_EffectStart), new object[] { pref });
		// Item effects pick a sound from the lower-cased name after the prefix. Lightning is told
		// apart only by a lifetime of exactly 5 or 6, so any other lightning lifetime plays no
		// sound.
		string text = "Prefabs/Effects/eff_item_";
		if (pref.Contains(text))
		{
			string text2 = pref.Replace(text, string.Empty).ToLower();
			string empty = string.Empty;
			if (text2.Equals("lifepotion"))
			{
				empty = "lifepotion";
			}
			else if (text2.Equals("lightning") && lifetime == 5f)
			{
				empty = "defendersstone";
			}
			else if (text2.Equals("lightning") && lifetime == 6f)
			{
				empty = "rageofking";
			}
			else if (text2.Equals("blizzard"))
			{
				empty = "blizzard";
			}
			if (!string.IsNullOrEmpty(empty))
			{
				string strSFX = $"ETC/SFX_ITEM_{empty}";
				AudioManager.Instance.PlaySFX(gameObject, strSFX, bLoop: false, AudioManager.ePlayType.OVERLAP);
			}
		}
		text = "Prefabs/Effects/eff_grid_explosion_palace";
		// These paths are matched whole and case-sensitively, unlike the Contains test above.
		if (pref.Equals(text))
		{
			AudioManager.Instance.PlaySFX(gameObject, "BUILDING/sfx_explosion_palace", bLoop: false, AudioManager.ePlayType.OVERLAP);
		}
		text = "Prefabs/Effects/eff_grid_explosion_palace_outcome";
		if (pref.Equals(text))
		{
			AudioManager.Instance.PlaySFX(gameObject, "BUILDING/sfx_explosion_palace_outcome", bLoop: false, AudioManager.ePlayType.OVERLAP);
		}
		text = "Prefabs/Effects/eff_cast_uncloaking";
		if (pref.Equals(text))
		{
			AudioManager.Instance.PlaySFX(gameObject, "CHAR/sfx_cast_unclocking", bLoop: false, AudioManager.ePlayType.OVERLAP);
		}
		return gameObject;
	}

	public static GameObject MakeWideMagic(string pref, Vector3 pos, float lifetime, GameObject parent)
	{
		return MakeWideMagic(pref, pos, lifetime, parent, 1f);
	}

	public static GameObject MakeWideMagic(string pref, Vector3 pos, float lifetime, GameObject parent, float scale)
	{
		return MakeWideMagic(pref, pos, lifetime, 0f, parent, scale);
	}

	public static GameObject MakeWideMagic(string pref, Vector3 pos, float lifetime, float endTime, GameObject parent)
	{
		return MakeWideMagic(pref, pos, lifetime, endTime, parent, 1f);
	}

	public static GameObject MakeWideMagic(string pref, Vector3 pos, float lifetime, float endTime, GameObject parent, float scale)
	{
		return MakeWideMagic(pref, pos, lifetime, endTime, parent, scale, fps_check: false);
	}

	/// <summary>
	/// Counts every object it makes, whatever the path. RemoveWideMagic lowers the counts without a
	/// name test, while Remove lowers them only for hit paths. Unlike Make, it always restarts
	/// sprite animators and logs an error when no object can be produced.
	/// </summary>
	public static GameObject MakeWideMagic(string pref, Vector3 pos, float lifetime, float endTime, GameObject parent, float scale, bool fps_check)
	{
		if (disable)
		{
			return null;
		}
		if (pref == string.Empty || pref == "0")
		{
			return null;
		}
		if (fps_check && Fps.GetFPS() <= 10f)
		{
			return null;
		}
		// Wide magic raises both counters for each object it makes but never checks the caps, so a
		// cast is never refused for being over the limit.
		Point key = new Point(pos.x, pos.z);
		// The cell is registered before the fog test, so a cast refused by fog still leaves a new
		// cell entry at 1.
		if (!effectPositionCount.ContainsKey(key))
		{
			effectPositionCount.Add(key, 1);
		}
		if (FOWSystem.instance != null && FOWSystem.instance.activateFog)
		{
			if (!FOWSystem.instance.IsVisible(pos))
			{
				return null;
			}
			if (parent != null)
			{
				FOWRenderers component = parent.GetComponent<FOWRenderers>();
				if (component != null && !component.isVisible)
				{
					return null;
				}
			}
		}
		TsLoadRequest.LoadType loadType = TsLoadRequest.LoadType.None;
		if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.RT_REPLAY)
		{
			loadType = TsLoadRequest.LoadType.Resources;
		}
		GameObject gameObject = GetObject(pref, loadType);
		if (gameObject == null)
		{
			Debug.LogError("Make 실패. 게임오브젝트 '" + pref + "' 를 가져올 수 없었습니다.");
			return null;
		}
		gameObject.transform.position = pos;
		gameObject.transform.parent = GetRoot().transform;
		gameObject.transform.localScale = new Vector3(scale, scale, scale);
		if (parent != null)
		{
			gameObject.transform.parent = parent.transform;
		}
		InstantObject instantObject = NkUtil.GuarranteeComponent<InstantObject>(gameObject);
		instantObject.Set(_useCache: true, lifetime, pref, endTime);
		gameObject.SetActive(true);
		tk2dSpriteAnimator[] componentsInChildren = gameObject.GetComponentsInChildren<tk2dSpriteAnimator>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].StopAndResetFrame();
			componentsInChildren[i].Play();
		}
		effectPositionCount[key]++;
		hit_Effect_Cnt++;
		EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_EffectStart), new object[] { pref });
		return gameObject;
	}

	/// <summary>
	/// Works like MakeWideMagic but without the FPS check. Before activation it switches on every
	/// child and grandchild whose name contains containStr. Deeper levels are not searched, and
	/// children that do not match keep their current state, including any left on by an earlier use
	/// of a pooled object.
	/// </summary>
	public static GameObject MakeEffectInActiveString(string pref, Vector3 pos, float lifetime, float endTime, GameObject parent, float scale, string containStr)
	{
		if (disable)
		{
			return null;
		}
		if (pref == string.Empty || pref == "0")
		{
			return null;
		}
		Point key = new Point(pos.x, pos.z);
		if (!effectPositionCount.ContainsKey(key))
		{
			effectPositionCount.Add(key, 1);
		}
		if (FOWSystem.instance != null && FOWSystem.instance.activateFog)
		{
			if (!FOWSystem.instance.IsVisible(pos))
			{
				return null;
			}
			if (parent != null)
			{
				FOWRenderers component = parent.GetComponent<FOWRenderers>();
				if (component != null && !component.isVisible)
				{
					return null;
				}
			}
		}
		TsLoadRequest.LoadType loadType = TsLoadRequest.LoadType.None;
		if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.RT_REPLAY)
		{
			loadType = TsLoadRequest.LoadType.Resources;
		}
		GameObject gameObject = GetObject(pref, loadType);
		if (gameObject == null)
		{
			Debug.LogError("Make 실패. 게임오브젝트 '" + pref + "' 를 가져올 수 없었습니다.");
			return null;
		}
		gameObject.transform.position = pos;
		gameObject.transform.parent = GetRoot().transform;
		gameObject.transform.localScale = new Vector3(scale, scale, scale);
		if (parent != null)
		{
			gameObject.transform.parent = parent.transform;
		}
		// An empty containStr skips the child search entirely.
		if (containStr != string.Empty)
		{
			for (int i = 0; i < gameObject.transform.childCount; i++)
			{
				Transform child = gameObject.transform.GetChild(i);
				if (child.name.Contains(containStr))
				{
					child.gameObject.SetActive(true);
				}
				for (int j = 0; j < child.transform.childCount; j++)
				{
					Transform child2 = child.transform.GetChild(j);
					if (child2.name.Contains(containStr))
					{
						child2.gameObject.SetActive(true);
					}
				}
			}
		}
		InstantObject instantObject = NkUtil.GuarranteeComponent<InstantObject>(gameObject);
		instantObject.Set(_useCache: true, lifetime, pref, endTime);
		gameObject.SetActive(true);
		tk2dSpriteAnimator[] componentsInChildren = gameObject.GetComponentsInChildren<tk2dSpriteAnimator>();
		for (int k = 0; k < componentsInChildren.Length; k++)
		{
			componentsInChildren[k].StopAndResetFrame();
			componentsInChildren[k].Play();
		}
		effectPositionCount[key]++;
		hit_Effect_Cnt++;
		EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_EffectStart), new object[] { pref });
		return gameObject;
	}

	/// <summary>
	/// Skips the FPS, fog and hit-cap checks and never touches the counters. Its objects are only
	/// refused when disabled, when the path is empty or "0", or when nothing can be loaded.
	/// </summary>
	public static GameObject MakeForce(string pref, Vector3 pos, float lifetime, float endTime, GameObject parent, float scale)
	{
		if (disable)
		{
			return null;
		}
		if (pref == string.Empty || pref == "0")
		{
			return null;
		}
		TsLoadRequest.LoadType loadType = TsLoadRequest.LoadType.None;
		if (SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.RT_REPLAY)
		{
			loadType = TsLoadRequest.LoadType.Resources;
		}
		GameObject gameObject = GetObject(pref, loadType);
		if (gameObject == null)
		{
			Debug.LogError("Make 실패. 게임오브젝트 '" + pref + "' 를 가져올 수 없었습니다.");
			return null;
		}
		gameObject.transform.position = pos;
		gameObject.transform.parent = GetRoot().transform;
		gameObject.transform.localScale = new Vector3(scale, scale, scale);
		if (parent != null)
		{
			gameObject.transform.parent = parent.transform;
		}
		InstantObject instantObject = NkUtil.GuarranteeComponent<InstantObject>(gameObject);
		instantObject.Set(_useCache: true, lifetime, pref, endTime);
		gameObject.SetActive(true);
		tk2dSpriteAnimator[] componentsInChildren = gameObject.GetComponentsInChildren<tk2dSpriteAnimator>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].StopAndResetFrame();
			componentsInChildren[i].Play();
		}
		return gameObject;
	}

	/// <summary>
	/// Hands out the cached template itself rather than a clone, so a second call for the same path
	/// moves and restarts the same object. A destroyed entry is reloaded through GetPrefab. A
	/// failed load stores null, which the next call retries. No path, FPS or fog check is made, and
	/// sprite animators are not restarted.
	/// </summary>
	public static GameObject MakeSingle(string pref, Vector3 pos, float lifetime, GameObject parent, TsLoadRequest.LoadType loadType, float scale = 1f)
	{
		if (disable)
		{
			return null;
		}
		GameObject gameObject = null;
		if (singleObjects.ContainsKey(pref))
		{
			gameObject = singleObjects[pref];
			if (gameObject == null)
			{
				gameObject = GetPrefab(pref, loadType);
				singleObjects[pref] = gameObject;
			}
		}
		else
		{
			gameObject = GetPrefab(pref, loadType);
			singleObjects.Add(pref, gameObject);
		}
		if (gameObject == null)
		{
			return null;
		}
		gameObject.transform.position = pos;
		gameObject.transform.localScale = new Vector3(scale, scale, scale);
		if (parent != null)
		{
			gameObject.transform.parent = parent.transform;
		}
		else
		{
			gameObject.transform.parent = GetRoot().transform;
		}
		InstantObject instantObject = NkUtil.GuarranteeComponent<InstantObject>(gameObject);
		instantObject.Set(_useCache: true, lifetime, pref, 0f);
		gameObject.SetActive(true);
		EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_EffectStart), new object[] { pref });
		return gameObject;
	}

	/// <summary>
	/// Walks the root's children from last to first, so the indices still to visit stay valid if a
	/// child leaves the root during the loop. Effects parented elsewhere are not reached. The pools
	/// are emptied only when the root had children.
	/// </summary>
	public static void DeleteAll()
	{
		int childCount = GetRoot().transform.childCount;
		if (childCount > 0)
		{
			for (int num = childCount - 1; num >= 0; num--)
			{
				Transform child = GetRoot().transform.GetChild(num);
				InstantObject component = child.GetComponent<InstantObject>();
				if (component != null)
				{
					component.Delete();
				}
			}
			objectQueue.Clear();
		}
	}

	/// <summary>
	/// prefabCache keys are lower-cased by AddPrefabCaching, so only a lower-case pref matches an
	/// entry here. The object is destroyed immediately either way.
	/// </summary>
	public static void Delete(string pref, GameObject go)
	{
		if (go != null)
		{
			prefabCache.Remove(pref);
		}
		Object.DestroyImmediate(go);
	}

	/// <summary>
	/// Returns an object to its path's pool. The cell is read from the object's current world
	/// position, so an object that has moved since Make lowers a different cell than the one it
	/// raised. The counters are lowered before the queue is checked, so an object that is already
	/// queued still lowers them once more before the early return.
	/// </summary>
	public static void Remove(string pref, GameObject go)
	{
		if (!(go == null))
		{
			Point key = new Point(go.transform.position.x, go.transform.position.z);
			if (pref.Contains("hit"))
			{
				if (effectPositionCount.ContainsKey(key))
				{
					effectPositionCount[key]--;
				}
				hit_Effect_Cnt--;
			}
			go.transform.parent = GetRoot().transform;
			// The position is reset only after the cell has been read above.
			go.transform.position = Vector3.zero;
			go.SetActive(false);
			Queue<GameObject> queue = null;
			if (!objectQueue.ContainsKey(pref))
			{
				queue = new Queue<GameObject>();
				objectQueue.Add(pref, queue);
			}
			else
			{
				queue = objectQueue[pref];
				if (queue.Contains(go))
				{
					return;
				}
			}
			queue.Enqueue(go);
		}
	}

	/// <summary>
	/// Acts on active direct children of the root whose x lies in [x, x+width] and z in [y,
	/// y+height], ends included. The child's lower-cased name without (clone) must equal the path
	/// with prefabs/effects/ stripped. For example, Prefabs/Effects/eff_fire matches a child named
	/// eff_fire(Clone). It reads the root field directly, so GetRoot must have run first.
	/// </summary>
	public static void Remove(string pref, float x, float y, float width, float height)
	{
		string text = pref.ToLower();
		text = text.Replace("prefabs/effects/", string.Empty);
		int childCount = root.transform.childCount;
		for (int num = childCount - 1; num >= 0; num--)
		{
			Transform child = root.transform.GetChild(num);
			if (child == null || !child.gameObject.activeSelf)
			{
				continue;
			}
			if (child.position.x >= x && child.position.x <= x + width && child.position.z >= y && child.position.z <= y + height)
			{
				string text2 = child.name.ToLower();
				text2 = text2.Replace("(clone)", string.Empty);
				if (text == text2)
				{
					InstantObject component = NkUtil.GuarranteeComponent<InstantObject>(child.gameObject);
					if (component != null)
					{
						component.PlayEndAnimation();
					}
					else
					{
						Remove(pref, child.gameObject);
					}
				}
			}
		}
	}

	public static void RemoveWideMagic(string pref, GameObject go)
	{
		if (!(go == null))
		{
			Point key = new Point(go.transform.position.x, go.transform.position.z);
			if (effectPositionCount.ContainsKey(key))
			{
				effectPositionCount[key]--;
			}
			hit_Effect_Cnt--;
			go.transform.parent = GetRoot().transform;
			go.transform.position = Vector3.zero;
			go.SetActive(false);
			Queue<GameObject> queue = null;
			if (!objectQueue.ContainsKey(pref))
			{
				queue = new Queue<GameObject>();
				objectQueue.Add(pref, queue);
			}
			else
			{
				queue = objectQueue[pref];
				if (queue.Contains(go))
				{
					return;
				}
			}
			queue.Enqueue(go);
		}
	}

	/// <summary>
	/// Extends the object's lifetime by time and schedules its component's Remove after time
	/// seconds. Meanwhile every Animator under the object plays the named state on layer 0.
	/// </summary>
	public static void RemoveEndPlay(GameObject go, string playAnimation, float time)
	{
		InstantObject instantObject = NkUtil.GuarranteeComponent<InstantObject>(go);
		if (instantObject != null)
		{
			instantObject.lifeTime += time;
			instantObject.Invoke("Remove", time);
			Animator[] componentsInChildren = go.GetComponentsInChildren<Animator>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].Play(playAnimation, 0);
			}
		}
	}

	/// <summary>
	/// Makes count objects and then returns them all, so later Make calls for this path reuse them.
	/// All are made before any is returned; otherwise each Make would take back the object just
	/// queued. The FPS check is off, but fog and the hit caps still apply, and a refused Make
	/// leaves a null slot that Remove skips.
	/// </summary>
	public static void PreLoad(string prefab, int count)
	{
		if (!disable)
		{
			GameObject[] array = new GameObject[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = Make(prefab, Vector3.zero, 1f, null);
			}
			for (int j = 0; j < count; j++)
			{
				Remove(prefab, array[j]);
			}
		}
	}

	/// <summary>
	/// The children are copied into a list first, so the loop stays stable even if component.Remove
	/// changes the root's children. Effects parented elsewhere are not reached.
	/// </summary>
	public static void RemoveAll()
	{
		NDebug.Log("InstantObjectManager - RemoveAll");
		GameObject root = GetRoot();
		if (!(root == null))
		{
			int childCount = GetRoot().transform.childCount;
			List<Transform> list = new List<Transform>();
			for (int i = 0; i < childCount; i++)
			{
				list.Add(GetRoot().transform.GetChild(i));
			}
			for (int j = 0; j < list.Count; j++)
			{
				InstantObject component = list[j].GetComponent<InstantObject>();
				if (component != null)
				{
					component.Remove();
				}
			}
		}
	}

	/// <summary>
	/// Always takes index 0, which works because DestroyImmediate detaches the child at once.
	/// Templates live under the root too, so they are destroyed as well. The Unity null tests in
	/// GetPrefab, AddPrefabCaching and GetObject then let them be reloaded, and stale pool entries
	/// are skipped.
	/// </summary>
	public static void DestroyAllObject()
	{
		GameObject root = GetRoot();
		if (!(root == null))
		{
			while (GetRoot().transform.childCount > 0)
			{
				Object.DestroyImmediate(GetRoot().transform.GetChild(0).gameObject);
			}
		}
	}

	/// <summary>
	/// Counts active direct children of the root. Inactive pooled objects and hidden templates are
	/// left out, and effects parented elsewhere are not reached.
	/// </summary>
	public static int GetCount()
	{
		int num = 0;
		int num2 = GetRoot().transform.childCount;
		for (int i = 0; i < num2; i++)
		{
			Transform child = GetRoot().transform.GetChild(i);
			if (child.gameObject.activeInHierarchy)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Load callback for one effect: raises the loader's shared completion count and shows it
	/// against the loader's total in the game-data stage of the progress bar.
	/// </summary>
	public static void EffectPreLoadComplete_Unit(string strData, Object obj)
	{
		TsLoaderManager.Instance.LoadCompleteCnt++;
		MonoBehaviourSingleTon<LoginProgress>.Instance.SetProgressBar_Percentage(LoginProgress.ProgressBarKind.PK_GAMEDATA, 6, TsLoaderManager.Instance.LoadCompleteCnt, TsLoaderManager.Instance.GetTotalMaxLoadCnt(), string.Empty);
	}

	/// <summary>
	/// Turns each child of a loaded pack into a template, cached under prefabs/effects/ plus its
	/// name, which AddPrefabCaching lower-cases and reparents under the root. All children are
	/// collected before any is reparented, because reparenting shrinks the pack's child list. A
	/// child whose key is already cached is not reparented and is destroyed with the pack.
	/// </summary>
	public static void EffectPreLoadComplete_Pack(GameObject PackRoot)
	{
		GameObject[] array = new GameObject[PackRoot.transform.childCount];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = PackRoot.transform.GetChild(i).gameObject;
			array[i].AddComponent<InstantObject>();
		}
		string text = "prefabs/effects/";
		for (int j = 0; j < array.Length; j++)
		{
			string strKey = $"{text}{array[j].name}";
			AddPrefabCaching(strKey, array[j]);
		}
		MonoBehaviourSingleTon<PreLoadingSettings>.Instance.AllPackComplete = true;
		Object.Destroy(PackRoot);
		Debug.Log("이펙트 팩 완료");
	}
}
