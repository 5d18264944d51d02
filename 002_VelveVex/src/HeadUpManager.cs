using UnityEngine;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using BaseTable;

public class HeadUpManager : MonoBehaviourSingleTon<HeadUpManager> {
	/// <summary>
	/// Headup Prefab Load Check start
	/// </summary>
	private enum eCheckProgress
	{
		CP_BASE = 0,
		CP_CACHE = 1,
		CP_COMPONENT = 2,
		CP_ANIMATION = 3,
		CP_MAX = 4,
	}

	private const int HP_RED_MAX_CNT = 50;
	private int m_iHp_Red_Cur_Cnt = 0;

	GameObject Hp_Red_GameObject = null;

	private int m_iCurLoadIdx = 0;

	private string HEADUP_PATH;
	private string HEADUP_NAME;

	private GameObject HEADUP_PARENT;
	private GameObject HEADUP_GAMEOBJECT;

	private bool bSetColor = false;

	private Dictionary<string, Queue<GameObject>> HeadUp_Pool = new Dictionary<string, Queue<GameObject>>();

	private string strHeadUpPath = "prefabs/ui/headup/";
	private string strHeadUpDumyName = "dm_headup";
	private string strBuillbordDumyName = "dm_buillbord";

	private string strHeadUpDefaultLayer = "D02_UI3D";

	private Dictionary<string, Vector3>		DefaultPosition = new Dictionary<string, Vector3>();
	private Dictionary<string, Quaternion>	DefaultRotation = new Dictionary<string, Quaternion>();
	private Dictionary<string, Vector3>		DefaultScale	= new Dictionary<string, Vector3>();

	private Color HEADUP_COLOR = new Color(0f, 0f, 0f);

	MaterialController matController = null;

	public void Awake()
	{
		matController = new MaterialController();
	}

	public override void Release()
	{
		ClearHeadUpPool();

		base.Release ();
	}

	/// <summary>
	/// Gets the head up. Request Headup. Pretab path consists of a relative path based on the Resources
	/// </summary>
	/// <returns>The head up.</returns>
	public GameObject GetHeadUp(GameObject Parent, string strName, bool bActive = false)
	{
		if(Parent == null)
		{
			return null;
		}

		HEADUP_PATH = string.Format("{0}{1}", strHeadUpPath, strName);

		if(HeadUpFilePathCheck() == false)
		{
			return null;
		}

		HEADUP_NAME = Path.GetFileName(strName);
		HEADUP_PARENT = Parent;

		// A colour request gets its own name, e.g. "hp_building2_RGBA(0.902, 0.000, 0.000,
		// 1.000)", so coloured copies neither share a pool key nor match an uncoloured child.
		if(bSetColor == true)
		{
			StringBuilder strBuilder = new StringBuilder();
			strBuilder.AppendFormat("{0}_{1}", HEADUP_NAME, HEADUP_COLOR);
			HEADUP_NAME = strBuilder.ToString();
		}

		// Runs the steps in order: reuse an existing child, else take from the pool or load, then
		// attach the component, then show it. A hit in the base step returns early so the later
		// steps never run.
		for(int i = 0; i < (int)eCheckProgress.CP_MAX; ++i)
		{
			switch((eCheckProgress)i)
			{
				// The colour request is one-shot: it is cleared on every return path so the next
				// call is uncoloured unless SetColor is called again.
				case eCheckProgress.CP_BASE:			if(HeadUp_Base_Check(bActive))	{ if(bSetColor){ bSetColor = false; } return HEADUP_GAMEOBJECT; }	break;
				case eCheckProgress.CP_CACHE:			HeadUp_Cache_Check();						break;
				case eCheckProgress.CP_COMPONENT:		AddHeadUpComponent();						break;
				case eCheckProgress.CP_ANIMATION:		HeadUp_Active_And_Animation(bActive);		break;
			}
		}

		if(bSetColor == true)
		{
			bSetColor = false;
		}

		return HEADUP_GAMEOBJECT;
	}

	/// <summary>
	/// Headup Object already exists check
	/// </summary>
	private bool HeadUp_Base_Check(bool bActive)
	{
		HEADUP_GAMEOBJECT = GetHeadUp_Clone_Object();

		if(HEADUP_GAMEOBJECT && HEADUP_GAMEOBJECT.activeInHierarchy != bActive)
		{
			if(bActive == true)
			{
				HeadUpAnimation anim = HEADUP_GAMEOBJECT.GetComponent<HeadUpAnimation>();
				if(anim != null)
				{
					anim.Fade_Animation(HEADUP_GAMEOBJECT, 0.0f, 1.0f, 0.25f, true);
				}
			}
			else
			{
				HEADUP_GAMEOBJECT.SetActive(bActive);
			}
		}

		return HEADUP_GAMEOBJECT != null;
	}

	/// <summary>
	/// Headup Cache Check
	/// </summary>
	private void HeadUp_Cache_Check()
	{
		GameObject Cache_GO = null;

		Cache_GO = GetHeadUpPool(HEADUP_NAME);

		if(Cache_GO == null)
		{
			HEADUP_GAMEOBJECT = LoadHeadUp();
		}
		else
		{
			HEADUP_GAMEOBJECT = Cache_GO;
		}

		// If the parent has no center/dm_headup/dm_buillbord chain, the object is returned without
		// being reparented, reset or moved to the UI layer.
		GameObject goCenter = FindChildObject(HEADUP_PARENT, "center");
		if(goCenter == null)
		{
			return;
		}

		GameObject goDumy = FindChildObject(goCenter, strHeadUpDumyName);
		if(goDumy == null)
		{
			return;
		}

		GameObject goBill = FindChildObject(goDumy, strBuillbordDumyName);
		if(goBill == null)
		{
			return;
		}
		
		HEADUP_GAMEOBJECT.transform.parent	= goBill.transform;

		SetDefaultTransform(HEADUP_GAMEOBJECT);

		SetHeadUpLayer(HEADUP_GAMEOBJECT, strHeadUpDefaultLayer);
	}

	/// <summary>
	/// Headup add component
	/// </summary>
	private void AddHeadUpComponent()
	{
		if(HEADUP_GAMEOBJECT == null)
		{
			Debug.LogError("HeadUp Component Check Error !!!");
			return;
		}

		// The object's name doubles as a component type name; a component is added only when a
		// type of that name resolves, and Owner is set only when it derives from HeadUp.
		Component HeadUpComponent = HEADUP_GAMEOBJECT.GetComponent(HEADUP_GAMEOBJECT.transform.name);

		if(HeadUpComponent == null && typeof(HeadUp).Assembly.GetType(HEADUP_GAMEOBJECT.transform.name) is System.Type)
		{
			HeadUpComponent = HEADUP_GAMEOBJECT.AddComponent(HEADUP_GAMEOBJECT.transform.name);
		}

		if(HeadUpComponent is HeadUp)
		{
			HeadUp HP = HeadUpComponent as HeadUp;
			HP.Owner = HEADUP_PARENT;
		}
	}

	/// <summary>
	/// Sets the head up state.
	/// </summary>
	/// <param name="bActive">If set to <c>true</c> the head up fades in.</param>
	private void HeadUp_Active_And_Animation(bool bActive)
	{
		if(HEADUP_GAMEOBJECT == null)
		{
			Debug.LogError("HeadUp Active and Animation Function HeadUp is NULL !! ");
			return;
		}

		if(HEADUP_GAMEOBJECT.activeInHierarchy != bActive)
		{
			if(bActive == true)
			{
				HeadUpAnimation anim = HEADUP_GAMEOBJECT.GetComponent<HeadUpAnimation>();
				if(anim != null)
				{
					anim.Fade_Animation(HEADUP_GAMEOBJECT, 0.0f, 1.0f, 0.25f, true);
				}
			}
			else
			{
				HEADUP_GAMEOBJECT.SetActive(bActive);
			}
		}
	}

	/// <summary>
	/// Sets the head up layer.
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="layer">Layer.</param>
	private void SetHeadUpLayer(GameObject obj, string layer)
	{
		if(obj == null)
		{
			Debug.LogError("Set HeadUp Layer Checked obj is NULL!!");
			return;
		}
		
		for(int i = 0; i < obj.transform.childCount; ++i)
		{
			SetHeadUpLayer( obj.transform.GetChild(i).gameObject, layer );
		}
		
		obj.transform.gameObject.layer = LayerMask.NameToLayer(layer);

		// Clearing mCamera on every UIPanel under the default layer makes NGUI look up the camera
		// for the new layer again instead of keeping the old one.
		if(layer == strHeadUpDefaultLayer)
		{
			UIPanel[] tempeUIPanel = obj.transform.gameObject.GetComponentsInChildren<UIPanel>(true);
			for(int i = 0; i < tempeUIPanel.Length; ++i)
			{
				if(tempeUIPanel[ i ] != null)
				{
					tempeUIPanel[ i ].mCamera = null;
				}
			}
		}
	}

	/// <summary>
	/// Gets the head up clone object.
	/// </summary>
	/// <returns>The head up clone object.</returns>
	public GameObject GetHeadUp_Clone_Object()
	{
		GameObject goCenter		= FindChildObject(HEADUP_PARENT, "center");
		if(goCenter == null)
		{
			// Builds any missing link of the center/dm_headup/dm_buillbord chain so lookups by
			// name always have a fixed path.
			goCenter			= new GameObject("center");
			goCenter.transform.parent		= HEADUP_PARENT.transform;
			goCenter.transform.localPosition= Vector3.zero;
		}

		GameObject goDumy		= FindChildObject(goCenter, strHeadUpDumyName);
		if(goDumy == null)
		{
			goDumy				= new GameObject(strHeadUpDumyName);
			goDumy.transform.parent			= goCenter.transform;
			goDumy.transform.localPosition	= Vector3.zero;
		}

		GameObject goBill		= FindChildObject(goDumy, strBuillbordDumyName);
		if(goBill == null)
		{
			goBill				= CreateBuillbordDumy(HEADUP_PARENT);
			if(goBill == null)
			{
				return null;
			}
		}
		
		GameObject goHeadUp = FindChildObject(goBill, HEADUP_NAME);

		return goHeadUp;
	}

	/// <summary>
	/// Does the head up active.
	/// </summary>
	/// <returns><c>true</c>, if head up was done, <c>false</c> otherwise.</returns>
	/// <param name="HeadUp">Head up object.</param>
	/// <param name="bActive">If set to <c>true</c> b active.</param>
	public bool HeadUpActive(GameObject HeadUp, bool bActive)
	{
		if(HeadUp == null)
		{
			return false;
		}

		// Returns false without changing anything if the object is already inactive, so this can
		// only deactivate or keep active.
		if(NGUITools.GetActive(HeadUp) == false)
		{
			return false;
		}
		
		NGUITools.SetActive(HeadUp, bActive);

		return true;
	}

	/// <summary>
	/// Deletes the head up.Animation can be controlled if the lowest attack hp
	/// </summary>
	/// <returns><c>true</c>, if head up was deleted, <c>false</c> otherwise.</returns>
	/// <param name="strName">String name.</param>
	public bool DeleteHeadUp(GameObject Parent, string strName, bool bAni = true)
	{
		if(Parent == null){return false;}

		HEADUP_PARENT = Parent;
		HEADUP_NAME = Path.GetFileName(strName);

		GameObject HeadUp = GetHeadUp_Clone_Object();
		if(HeadUp == null)
		{
			return false;
		}
		
		HeadUpAnimation anim = HeadUp.GetComponent<HeadUpAnimation>();

		if(anim != null && bAni)
		{
			anim.HeadUpAnimation_Close(HeadUp);
		}
		else
		{
			HeadUp.SetActive(false);
		}

		return true;
	}

	/// <summary>
	/// Deletes the head up.Animation can be controlled if the lowest attack hp
	/// </summary>
	/// <returns><c>true</c>, if head up was deleted, <c>false</c> otherwise.</returns>
	/// <param name="HeadUpObject">Head up object.</param>
	public bool DeleteHeadUp(ref GameObject HeadUpObject, bool bAni = false)
	{
		if(HeadUpObject == null)
		{
			return false;
		}
		
		HeadUpAnimation anim = HeadUpObject.GetComponent<HeadUpAnimation>();
		
		if(anim != null && bAni)
		{
			anim.HeadUpAnimation_Close(HeadUpObject);
		}
		else
		{
			HeadUpObject.SetActive(false);
		}
		
		return true;
	}

	/// <summary>
	/// Finds the child object.
	/// </summary>
	/// <returns>The child object.</returns>
	/// <param name="Parent">Parent.</param>
	/// <param name="strChidName">String chid name.</param>
	public GameObject FindChildObject(GameObject Parent, string strChidName)
	{
		if(Parent == null){return null;}
		
		Transform tf = Parent.transform.FindChild(strChidName);
		
		if(tf)
		{
			return tf.gameObject;
		}
		
		return null;
	}

	/// <summary>
	/// Temp Fileload
	/// </summary>
	/// <returns>The head up.</returns>
	private GameObject LoadHeadUp()
	{
		GameObject prefab = ResourcesHeadup(HEADUP_PATH);
		if(prefab == null)
		{
			return null;
		}

		bool bClone = false;

		if(bSetColor)
		{
			// A separate instance is made here unless the loaded object's name differs from the
			// file name and already holds the colour text; the instance is tinted and used
			// directly, and the clone below is skipped.
			if(prefab.name == Path.GetFileName(HEADUP_PATH) || prefab.name.Contains(HEADUP_COLOR.ToString()) == false)
			{
				bClone = true;
				prefab = Instantiate(prefab) as GameObject;
			}

			Renderer[] renderers = prefab.GetComponentsInChildren<Renderer>(true);
			
			for(int i = 0; i < renderers.Length; ++i)
			{
				if(renderers[i].sharedMaterial != null)
				{
					if(renderers[i].sharedMaterial.HasProperty("_Color"))
					{
						// Only renderers whose _Color differs are passed to SetHPMaterial, so ones
						// that already match are left alone.
						if(renderers[i].sharedMaterial.GetColor("_Color") != HEADUP_COLOR)
						{
							matController.SetHPMaterial(renderers[i], HEADUP_COLOR);
						}
					}
				}
			}
		}

		if(bClone == false)
		{
			prefab = Instantiate(prefab) as GameObject;
		}
		prefab.transform.parent	= this.transform;
		prefab.transform.name	= HEADUP_NAME;
		prefab.AddComponent<HeadUpAnimation>();

		// Only the first transform per name is kept, so later instances are reset to the values
		// the first load had.
		AddDefaultTransform(HEADUP_NAME, prefab.transform.localPosition, prefab.transform.localRotation, prefab.transform.localScale);

		return prefab;
	}

	/// <summary>
	/// Resourceses headup.
	/// </summary>
	/// <returns>The headup.</returns>
	/// <param name="strFullPath">String full path.</param>
	private GameObject ResourcesHeadup(string strFullPath)
	{
		GameObject go = TsLoaderManager.Instance.Load_Object(strFullPath, TsLoadRequest.LoadType.None);

		if (go == null)
		{
			Debug.LogError(string.Format("헤드업의 경로를 확인해 주세요 {0}", strFullPath));
		}
		
		return go;
	}

	/// <summary>
	/// Gets the child control.
	/// </summary>
	/// <returns>The child control.</returns>
	/// <param name="HeadUpObject">Head up object.</param>
	/// <param name="strChildName">String child name.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public T GetChildControl<T>(GameObject HeadUpObject, string strChildName) where T : Component
	{
		if(HeadUpObject == null) { return (T)(object)null; }
		
		GameObject go = FindChildObject(HeadUpObject, strChildName);
		if(go == null) { return (T)(object)null; }
		
		T _t = go.GetComponent<T>();
		
		return _t;
	}

	/// <summary>
	/// Creates the buillbord dumy.
	/// </summary>
	/// <returns>The buillbord dumy.</returns>
	/// <param name="Parent">Parent.</param>
	private GameObject CreateBuillbordDumy(GameObject Parent)
	{
		GameObject goCenter = FindChildObject(Parent, "center");
		if(goCenter == null) { return null; }
		
		GameObject goDumy	= FindChildObject(goCenter, strHeadUpDumyName);
		if(goDumy == null) { return null; }
		
		GameObject buill	= new GameObject(strBuillbordDumyName);
		buill.transform.parent = goDumy.transform;

		if(Camera.main != null)
		{
			buill.transform.rotation	= Camera.main.transform.rotation;
			buill.transform.localPosition = Vector3.zero;
		}

		return buill;
	}

	/// <summary>
	/// Headups the file path check.
	/// </summary>
	/// <returns><c>true</c>, if file path check was headuped, <c>false</c> otherwise.</returns>
	private bool HeadUpFilePathCheck()
	{
		string strExtension = string.Empty;
		strExtension	= ".prefab_mobile_and.assetbundle";

		string strPath = string.Format("{0}{1}", HEADUP_PATH, strExtension);

		string strFull = TsLoader.GetDataFilePath(strPath.ToLower(), false, string.Empty);

		bool bExists = File.Exists(strFull);

		if(bExists == false)
		{
			Debug.LogError(string.Format("Headup Load Faile Check Path : {0}", strFull));
		}

		return bExists;
	}

	/// <summary>
	/// Sets the color.
	/// </summary>
	/// <param name="color">Color.</param>
	public void SetColor(Color color)
	{
		HEADUP_COLOR = color;
		bSetColor = true;
	}

	/// <summary>
	/// Adds the head up to the pool.
	/// </summary>
	/// <param name="strKey">String key.</param>
	/// <param name="go">Go.</param>
	private void AddHeadUpPool(string strKey, GameObject go)
	{
		// Pooled objects are parented to the manager and hidden, which detaches them from the
		// building they followed.
		go.transform.parent = transform;
		go.SetActive(false);

		if(HeadUp_Pool.ContainsKey(strKey))
		{
			HeadUp_Pool[strKey].Enqueue(go);
		}else{
			Queue<GameObject> queueGo = new Queue<GameObject>();
			queueGo.Enqueue(go);
			HeadUp_Pool.Add(strKey, queueGo);
		}
	}

	/// <summary>
	/// Clears the head up pool.
	/// </summary>
	public void ClearHeadUpPool()
	{
		foreach(Queue<GameObject> value in HeadUp_Pool.Values)
		{
			if(value.Count > 0)
			{
				// Counting down from Count only sets the number of dequeues; objects are destroyed
				// immediately rather than at frame end.
				for(int i = value.Count - 1; i >= 0; --i)
				{
					GameObject go = value.Dequeue();

					DestroyImmediate(go);
				}
			}
		}

		HeadUp_Pool.Clear();
	}

	/// <summary>
	/// Gets the head up pool.
	/// </summary>
	/// <returns>The head up pool.</returns>
	/// <param name="strkey">Strkey.</param>
	private GameObject GetHeadUpPool(string strkey)
	{
		GameObject go = null;
		
		// When this takes the last pooled object, a clone is queued in its place, so a key that
		// has ever been pooled never runs dry and never falls back to LoadHeadUp.
		if(HeadUp_Pool.ContainsKey(strkey) && HeadUp_Pool[strkey].Count > 0)
		{
			go = HeadUp_Pool[strkey].Dequeue();

			if(HeadUp_Pool[strkey].Count == 0 && go != null)
			{
				GameObject clone_go = Instantiate(go) as GameObject;
				clone_go.name = go.name;
				clone_go.transform.parent = transform;

				HeadUp_Pool[strkey].Enqueue(clone_go);
			}
		}
		
		return go;
	}

	/// <summary>
	/// Creates the head up pool.
	/// </summary>
	/// <returns>The head up pool.</returns>
	public IEnumerator CreateHeadUpPool( bool useCoroutine )
	{
		List<NrTableHeadUpPoolCapacityInfo>	poolList = NrTSingleton<TableHeadUpPoolCapacity>.Instance.GetList();

		int	iTsLoaderMaxCnt		= 10;
		GameObject	HeadUpPrefab	= null;
		GameObject	HeadUp			= null;

		// Progress total: 50 red headups plus one step per table row, e.g. 50 + 8 rows = 58.
		int iMaxCnt = HP_RED_MAX_CNT + poolList.Count;
		
		m_iHp_Red_Cur_Cnt		= 0;
		m_iCurLoadIdx			= 0;

		Debug.Log(string.Format("헤드업 로드 시작 : {0}", iMaxCnt));

		// Builds 50 red HP headups, 10 per frame when run as a coroutine. The first comes from
		// GetHeadUp and stays attached to this object; the other 49 are its clones and go into the
		// pool.
		while(m_iHp_Red_Cur_Cnt < HP_RED_MAX_CNT)
		{
			for(int i = 0; i < iTsLoaderMaxCnt; ++i)
			{
				if(m_iHp_Red_Cur_Cnt == 0)
				{
					SetColor(new Color(230.0f / 255.0f, 0.0f / 255.0f, 0.0f / 255.0f));

					Hp_Red_GameObject = GetHeadUp (this.gameObject, "building/hp_building2", false);

					m_iHp_Red_Cur_Cnt++;
				}
				else
				{
					HeadUp = Instantiate (Hp_Red_GameObject) as GameObject;
					HeadUp.name = Hp_Red_GameObject.name;
				
					AddHeadUpPool(HeadUp.name, HeadUp);

					m_iHp_Red_Cur_Cnt++;
				}

				if(m_iHp_Red_Cur_Cnt >= HP_RED_MAX_CNT)
				{
					break;
				}
			}

			LoginProgress.Instance.SetProgressBar_Percentage(LoginProgress.ProgressBarKind.PK_GAMEDATA, 1, m_iHp_Red_Cur_Cnt, iMaxCnt, string.Empty);

			if(useCoroutine)
			{
				yield return true;
			}
		}

		while(m_iCurLoadIdx < poolList.Count)
		{
			// Every copy reloads the prefab through the loader; a null result from ResourcesHeadup
			// skips the rest of that row.
			for(int j = 0; j < poolList[m_iCurLoadIdx].iCapacity; ++j)
			{
				HeadUpPrefab	= ResourcesHeadup(string.Format("{0}{1}", strHeadUpPath, poolList[m_iCurLoadIdx].strName));
				if(HeadUpPrefab == null)
				{
					break;
				}

				HeadUp			= Instantiate (HeadUpPrefab) as GameObject;
				HeadUp.name		= HeadUpPrefab.name;
								
				AddHeadUpPool(HeadUp.name, HeadUp);
				
				AddDefaultTransform(HeadUp.name, HeadUp.transform.localPosition, HeadUp.transform.localRotation, HeadUp.transform.localScale);
			}

			m_iCurLoadIdx++;

			LoginProgress.Instance.SetProgressBar_Percentage(LoginProgress.ProgressBarKind.PK_GAMEDATA, 1, (m_iHp_Red_Cur_Cnt + m_iCurLoadIdx), iMaxCnt, string.Empty );

			if(useCoroutine)
			{
				yield return true;
			}
		}

		Debug.Log("헤드업 로드 완료");

		// Set only after both loops finish, so waiting code sees the pool as fully filled.
		PreLoadingSettings.Instance.InitializeComplete = true;
	}

	/// <summary>
	/// Adds the default transform.
	/// </summary>
	/// <param name="strKey">String key.</param>
	/// <param name="Position">Position.</param>
	/// <param name="Rotation">Rotation.</param>
	/// <param name="Scale">Scale.</param>
	private void AddDefaultTransform(string strKey,  Vector3 Position,  Quaternion Rotation, Vector3 Scale)
	{
		if(DefaultPosition.ContainsKey(strKey) == false)
		{
			DefaultPosition.Add(strKey, Position);
		}
		
		if(DefaultRotation.ContainsKey(strKey) == false)
		{
			DefaultRotation.Add(strKey, Rotation);
		}
		
		if(DefaultScale.ContainsKey(strKey) == false)
		{
			DefaultScale.Add(strKey, Scale);
		}
	}
	
	/// <summary>
	/// Sets the default transform.
	/// </summary>
	/// <param name="go">Go.</param>
	private void SetDefaultTransform(GameObject go)
	{
		if(DefaultPosition.ContainsKey(go.name))
		{
			go.transform.localPosition 	= DefaultPosition[go.name];
		}
		
		if(DefaultRotation.ContainsKey(go.name))
		{
			go.transform.localRotation	= DefaultRotation[go.name];
		}
		
		if(DefaultScale.ContainsKey(go.name))
		{
			go.transform.localScale	= DefaultScale[go.name];
		}
	}

	/// <summary>
	/// Returns the object.when siting object is destroyed
	/// </summary>
	/// <param name="obj">Object.</param>
	public void ReturnObject(GameObject obj)
	{
		if(obj == null)
		{
			return;
		}

		AddHeadUpPool(obj.name, obj);
	}
}
