/*
 * Keeps one persistent minimap controller for PvP battles. It finds the minimap sprite in the
 * battle dialog, loads the map image into it, and converts positions between the 3D world and the
 * minimap through the fog-of-war system's normalized coordinates. It also spawns short-lived
 * effects on the minimap and caps how many of one name can be alive when that name has a
 * registered limit. Capped effects are kept in lists that Update scans each frame, destroying
 * expired ones and lowering their counts. Most members reach the sprite through UiMiniMap, which
 * retries initialization while the sprite is unset.
 */
using UnityEngine;
using System.Collections.Generic;
using Simulator;

public class PvpMiniMap  : MonoBehaviour
{	
	/// <summary>
	/// One tracked minimap effect. fDestroyTime is a lifetime in seconds counted from fStartTime,
	/// not an absolute time.
	/// </summary>
	private struct tEffectInfo
	{
		public GameObject Object;
		public string ObjectName;
		public float fDestroyTime;
		public float fStartTime;
	};

	private static GameObject RootGameObject;
	private static PvpMiniMap Inst;
    private static string RootGameObjectName = "@PVPMiniMap";

    /// <summary>
    /// Created on first access as a component on a new root object that survives scene loads.
    /// DestroyInstance destroys that root, and Unity's null check then reports Inst as null, so the
    /// next access builds a fresh one.
    /// </summary>
    public static PvpMiniMap Instance
    {
        get
        {			
            if (Inst == null)
            {
				RootGameObject = new GameObject(RootGameObjectName);
				Inst = RootGameObject.AddComponent<PvpMiniMap>();
				DontDestroyOnLoad(RootGameObject);
            }
            return Inst;
        }
    }


    //---------------------------------------------

    private UISprite uiMiniMap;

	/// <summary>
	/// Live count per effect name. It rises on each spawn and falls only when Update expires a
	/// tracked effect.
	/// </summary>
	private Dictionary<string, int> m_EffectCountList = new Dictionary<string, int>();
	/// <summary>
	/// Cap per effect name. Names absent here report -1 and are neither capped nor tracked.
	/// </summary>
	private Dictionary<string, int> m_EffectLimitCountList = new Dictionary<string, int>();
	private Dictionary<string, List<tEffectInfo>> m_EffectList = new Dictionary<string, List<tEffectInfo>>();

	/// <summary>
	/// The getter calls InitUiMiniMap while the sprite is unset, so outside a PvP battle it keeps
	/// returning null and retries on every read.
	/// </summary>
	public UISprite UiMiniMap
	{
		get 
		{
			if(uiMiniMap == null)
			{
				InitUiMiniMap();
			}
			return uiMiniMap; 
		}
		set 
		{
			uiMiniMap = value; 
		}
	}

	/// <summary>
	/// Picks the observer dialog in observe mode and the player's attack dialog otherwise, then
	/// stores the UISprite of its Sprite_Minimap child. It logs and returns false when the battle
	/// is not PvP or any piece is missing.
	/// </summary>
	public bool InitUiMiniMap()
	{
		if( SimBattleStage.battleRoom == null ||
			SimBattleStage.battleRoom.BattleType != SimBattleRoom.eBattleType.Pvp )
			return false;

		UIForm form = null;
		
		if (NrTSingleton<CUser>.Instance.IsObserveMode)
		{
			form = UIFormManager.Instance.GetUIForm<PVP_ObserveMainDlg>("pvp_specmode2", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (form == null)
			{
				string str = " PVP_ObserveMainDlg is null";
				NDebug.LogError(str);
				ScreenPrinter.Print(str);
				return false;
			}
		}
		else
		{
			form = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (form == null)
			{
				string str = " AttackMainPvPDlg is null";
				NDebug.LogError(str);
				ScreenPrinter.Print(str);
				return false;
			}
		}
		GameObject go = NkUtil.GetChild(form.transform, "Sprite_Minimap").gameObject;
		if (go == null)
		{
			string str = " AttackMainPvPDlg - Sprite_Minimap is null";
			NDebug.LogError(str);
			ScreenPrinter.Print(str);
			return false;
		}
		UiMiniMap = go.GetComponent<UISprite>();

		// The cap is registered before the sprite check. AddEffectLimitCount ignores repeats, so
		// later calls keep the first value of 3.
		AddEffectLimitCount("eff_ui_smartping", 3);

		
		if( uiMiniMap == null )
		{
			string str = "Sprite_Minimap 오브젝트가 없습니다.";
			NDebug.LogError(str);
			ScreenPrinter.Print( str );

			return false;
		}
		return true;
	}
	void Update()
	{
		float _fPassTime = 0f;

		// Expiry is judged by elapsed time each frame: an effect started at 10.0 with lifetime 2
		// goes on the first frame where Time.time reaches 12.0.
		foreach (List<tEffectInfo> _EffectObjectList in m_EffectList.Values)
		{
			for(int i = 0; i < _EffectObjectList.Count; ++i)
			{
				_fPassTime = Time.time - _EffectObjectList[i].fStartTime;
                
				if( _fPassTime >= _EffectObjectList[i].fDestroyTime)
				{
					Destroy(_EffectObjectList[i].Object);

					DecreaseEffectCount(_EffectObjectList[i].ObjectName);
					_EffectObjectList.Remove(_EffectObjectList[i]);
				}
			}
		}
	}

    /// <summary>
    /// Looks up the map row for the kind, loads the atlas with the same image name from the UI
    /// atlas folder, and shows the sprite of that name on the minimap.
    /// </summary>
    public void LoadMinimap( int GroundMapKind )
	{
        BaseTable.NrPvpMapInfo minimappvpinfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(GroundMapKind );

		string path = string.Format ("ArtResources/UI/Atlas/{0}", minimappvpinfo.image);

		GameObject atlas = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);
		this.UiMiniMap.atlas = atlas.GetComponent<UIAtlas>();
		this.UiMiniMap.spriteName = string.Format("{0}", minimappvpinfo.image);
	}
	
	/// <summary>
	/// Inverse of World3DToWorldUI. The point goes into the sprite's local space and is divided by
	/// its size, so on a 200x100 sprite a local (50, 25) becomes (0.25, 0.25) before the fog system
	/// maps it to the world. Returns the zero vector when there is no sprite or fog system.
	/// </summary>
	public Vector3 UIScreenToWorld3D(Vector3 clickPos)
	{
		if( UiMiniMap == null || FOWSystem.instance == null )
			return Vector3.zero;

		Vector3 localUiPosition = UiMiniMap.transform.worldToLocalMatrix.MultiplyPoint3x4(clickPos);
		
		localUiPosition.x /= UiMiniMap.localSize.x;
		localUiPosition.y /= UiMiniMap.localSize.y;
		Vector3 worldFOWPosition = FOWSystem.instance.LocalUIToWorldPosition(localUiPosition);

		return worldFOWPosition;
	}

	/// <summary>
	/// Converts world to minimap UI world position, then to screen pixels through the current UI
	/// camera.
	/// </summary>
	public Vector3 World3DToUIScreen(Vector3 wpos)
	{
		return UICamera.currentCamera.WorldToScreenPoint(World3DToWorldUI(wpos));
	}
	
	/// <summary>
	/// Scales the fog system's normalized position by the sprite size, then moves it into world
	/// space with the sprite's transform.
	/// </summary>
	public Vector3 World3DToWorldUI(Vector3 wpos)
	{
		if( UiMiniMap == null || FOWSystem.instance == null )
			return Vector3.zero;

		Vector3 localPosition = FOWSystem.instance.WorldToLocalUIPosition(wpos);
		
		localPosition.x *= UiMiniMap.localSize.x;
		localPosition.y *= UiMiniMap.localSize.y;
		Vector3 worldUIposition = UiMiniMap.transform.localToWorldMatrix.MultiplyPoint3x4(localPosition);
		
		return worldUIposition;
	}
	
	/// <summary>
	/// Same as the overload above, then overrides z so callers can layer icons.
	/// </summary>
	public Vector3 World3DToWorldUI(Vector3 wpos, float zPosition)
	{
		if( UiMiniMap == null || FOWSystem.instance == null )
			return Vector3.zero;

		Vector3 localPosition = FOWSystem.instance.WorldToLocalUIPosition(wpos);
		
		localPosition.x *= UiMiniMap.localSize.x;
		localPosition.y *= UiMiniMap.localSize.y;
		Vector3 worldUIposition = UiMiniMap.transform.localToWorldMatrix.MultiplyPoint3x4(localPosition);
		worldUIposition.z = zPosition;
		
		return worldUIposition;
	}

	/// <summary>
	/// Only works in Rematch, Tournament and Raid rooms before the game ends. The effect is loaded
	/// by name, cloned, given a zero-range fog revealer and parented under the instant-object root
	/// at the world point. A position component keeps it placed on the minimap. Returns true when
	/// an effect was spawned.
	/// </summary>
	public bool ShowMinimapEffect(Vector3 worldPosition, string effectName, float time)
	{
		if( null == SimBattleStage.battleRoom )
			return false;

		if(SimBattleStage.battleRoom.Type != SimBattleRoom.eType.Rematch && SimBattleStage.battleRoom.Type != SimBattleRoom.eType.Tournament && SimBattleStage.battleRoom.Type != SimBattleRoom.eType.Raid )
			return false;
		if( SimBattleStage.battleRoom.IsEndGame )
			return false;

		// Asks the viewer to attach its minimap objects once. If the list is still missing,
		// nothing is spawned.
		if (BattleRoomViewer.viewer.minimapEffectList == null)
		{
			BattleRoomViewer.viewer.AttachMinimapObject();
		}
		
		if (BattleRoomViewer.viewer.minimapEffectList != null)
		{
			// Rejects a capped name once its live count reaches the cap, e.g. a fourth smart ping
			// while three are alive.
			if (GetEffectLimitCount(effectName) != -1)
			{
				if (GetEffectCount(effectName) != -1 && GetEffectLimitCount(effectName) <= GetEffectCount(effectName))
					return false;
			}

			AddEffectCount(effectName);
						
			string _effectName = effectName;
			
			Object originEffect = TsLoaderManager.Instance.Load_Object(_effectName, TsLoadRequest.LoadType.None);
			GameObject _Effect = (GameObject)Instantiate(originEffect);
			if( _Effect.transform.parent != null  )
			{
				Debug.LogError( _Effect.transform.parent.name);
			}
			FOWRevealer revealer = _Effect.AddComponent<FOWRevealer>();
			revealer.SetRange(0, 0, 0);
			
			// Local rotation and scale are captured before reparenting, since the new parent
			// changes them, and handed to SetData to restore.
			Quaternion quat = _Effect.transform.localRotation;
			Vector3 scale = new Vector3(_Effect.transform.localScale.x, _Effect.transform.localScale.y, _Effect.transform.localScale.z);
			
			_Effect.transform.parent = InstantObjectManager.GetRoot().transform;
			_Effect.transform.position = worldPosition;

			PvpMiniMapUnitPosition script = _Effect.AddComponent<PvpMiniMapUnitPosition>();
			script.SetData(worldPosition, quat, scale);
			
			// Capped effects go to Update's lists so their count drops on expiry. Others are left
			// to Unity's timed destroy.
			if (GetEffectLimitCount(effectName) != -1)
			{
				tEffectInfo _sEffectInfo;
				_sEffectInfo = new tEffectInfo();
				_sEffectInfo.Object = _Effect;
				_sEffectInfo.ObjectName = effectName;
				_sEffectInfo.fStartTime = Time.time;
				_sEffectInfo.fDestroyTime = time;
				
				AddEffectList(effectName, _sEffectInfo);
			}
			else
			{
				GameObject.DestroyObject(_Effect, time);
			}
			
			return true;
		}

		return false;
	}

	void AddEffectList(string strKey, tEffectInfo tInfo)
	{
		if (m_EffectList.ContainsKey(strKey))
		{
			m_EffectList[strKey].Add(tInfo);
		}
		else
		{
			List<tEffectInfo> _list = new List<tEffectInfo>();
			_list.Add(tInfo);
			m_EffectList.Add(strKey, _list);
		}
	}

	void AddEffectCount(string strKey)
	{
		if (m_EffectCountList.ContainsKey(strKey))
		{
			m_EffectCountList[strKey] += 1;
		}
		else
		{
			m_EffectCountList.Add(strKey, 1);
		}
	}
	/// <summary>
	/// Does nothing for names that were never added.
	/// </summary>
	void DecreaseEffectCount(string strKey)
	{
		if (m_EffectCountList.ContainsKey(strKey))
		{
			m_EffectCountList[strKey] -= 1;
		}
	}

	/// <summary>
	/// Returns -1 for names never spawned, which the limit check treats as having no count yet.
	/// </summary>
	int GetEffectCount(string strKey)
	{
		if (m_EffectCountList.ContainsKey(strKey))
		{
			return m_EffectCountList[strKey];
		}

		return -1;
	}

	void AddEffectLimitCount(string strKey, int iLimitCnt)
	{
		if (!m_EffectLimitCountList.ContainsKey(strKey))
		{
			m_EffectLimitCountList.Add(strKey, iLimitCnt);
		}
	}

	int GetEffectLimitCount(string strKey)
	{
		if (m_EffectLimitCountList.ContainsKey(strKey))
		{
			return m_EffectLimitCountList[strKey];
		}

		return -1;
	}

	public void DestroyInstance()
	{
		Destroy(RootGameObject);
	}

	/// <summary>
	/// Destroys every tracked effect still alive when the controller goes away. Untracked ones rely
	/// on their timed destroy.
	/// </summary>
	void OnDestroy()
	{
		foreach (List<tEffectInfo> _EffectObjectList in m_EffectList.Values)
		{
			for(int i = 0; i < _EffectObjectList.Count; ++i)
			{
				Destroy(_EffectObjectList[i].Object);
			}
		}
	}
}
