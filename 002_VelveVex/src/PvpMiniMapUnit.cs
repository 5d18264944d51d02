/*
 * Places unit and effect icons on the PvP minimap and shows them only where the fog of war reports
 * the world position visible. Icons poll through Invoke with random jitter rather than Update,
 * spreading the work across frames. An opposing tower icon that has been seen once leaves a ghost
 * clone when it falls under fog. The ghost stays at the last known spot and shows while that spot
 * is hidden. The original tells it through ReserveDestroy when it goes away, so the ghost can
 * remove itself once the spot is visible again.
 */
using UnityEngine;
using Simulator;

public class PvpMiniMapUnitGhost : MonoBehaviour {
	private Renderer rendererMinimap;
	private PvpMiniMapUnitPosition orgObj;
	private Vector3 worldPosition = Vector3.zero;
	
	/// <summary>
	/// The ghost's position is fixed here, using the original's z layer. Without a renderer it
	/// deletes itself; otherwise its first check runs after 0.5 to 0.7 seconds.
	/// </summary>
	public void SetData(PvpMiniMapUnitPosition org, Vector3 wpos) {
		orgObj = org;
		worldPosition = wpos;
		
		Vector3 uipos = PvpMiniMap.Instance.World3DToWorldUI(worldPosition, orgObj.zPosition);
		transform.position = uipos;
		rendererMinimap = GetComponentInChildren<Renderer>();
		
		if( rendererMinimap == null ) {
			Destroy(gameObject);
		}
		else {
			Invoke("UpdateNow", 0.5f + Random.value * 0.2f);
		}
	}
	
	public void ReserveDestroy() {
		orgObj = null;
	}
	
	void UpdateNow() {
		// When the fog system, the minimap or fog activation is gone, the original's link is
		// cleared so it can spawn a new ghost later, and this ghost is removed.
		if( FOWSystem.instance == null || PvpMiniMap.Instance.UiMiniMap == null || !FOWSystem.instance.activateFog ) {
			if( orgObj != null ) {
				orgObj.SetGhost(null);
			}
			
			Destroy(gameObject);
			return;
		}
		
		bool show = !FOWSystem.instance.IsVisible(worldPosition);
		
		// Kept while its spot is hidden. Once the spot is visible, it survives only while the
		// original still exists, with its renderer turned off.
		if( !show && orgObj == null ) {
			Destroy(gameObject);
		}
		else {
			rendererMinimap.enabled = show;
			Invoke("UpdateNow", 1.0f + Random.value * 0.1f);
		}
	}
}

public class PvpMiniMapUnitPosition : MonoBehaviour
{	
	private short mId;
	private int mKind;
	
	private Transform worldObjTrans;
	Vector3 worldPosition = Vector3.zero;
	Vector3 oldWorldPosition = Vector3.zero;
	Vector3 uipos;
	
	private Material m_Material;
	
	private bool isVisible = true;
	private int unitType = -1;
	private Transform _cacheTrans;
	private bool isRevealed;
	
	private bool isGhosting;
	private PvpMiniMapUnitGhost ghost;
	/// <summary>
	/// Z layer for icons placed without a unit, such as minimap effects.
	/// </summary>
	private static float OTHER_ZPOSITION = 0.05f;
	
	public float zPosition { get; set; }

	/// <summary>
	/// Hiding here also clears isVisible, so UpdateNow stops switching the object back on.
	/// </summary>
	public void ShowSprite(bool show)
	{
		gameObject.SetActive(show);
		isVisible = show;
	}
	
	public void SetData(Vector3 worldPosition, Quaternion quat, Vector3 scale) 
	{
		mId = -1;
		mKind = -1;
		zPosition = OTHER_ZPOSITION;
		
		this.worldPosition = worldPosition;

		transform.localScale = scale;
		transform.localRotation = quat;
		transform.position = PvpMiniMap.Instance.World3DToWorldUI(worldObjTrans != null ? worldObjTrans.position : worldPosition, zPosition);
		
		// extra caching:
		_cacheTrans = this.transform;
		
		unitType = -1;
		
		isGhosting = false;
		
		// update uipos = position constantly.
		UpdateNow();
	}
	
	/// <summary>
	/// Builds an icon that follows a world transform. z is layered per user, towers of the other
	/// side get ghosting, and generals get one extra unit of x and y scale.
	/// </summary>
	public void SetData(short id, int kind, int userNum, Transform worldobjtrans, Quaternion quat, Vector3 scale, bool isOther, int _unitType)
	{		
		mId = id;
		mKind = kind;
		zPosition = ZPosition(mKind, userNum, isOther);
		
		worldObjTrans = worldobjtrans;
		worldPosition = worldObjTrans.transform.position;

		transform.localScale = scale;
		transform.localRotation = quat;
		
		unitType = _unitType;
		
		// extra caching:
		_cacheTrans = this.transform;
		
		// Briefly activated so the child renderer's shared material can be found. Without one,
		// UpdateNow never toggles visibility or creates ghosts.
		gameObject.SetActive(true);
		Renderer componentInChildren = NkUtil.GetChild<Renderer>(gameObject.transform);
		if( componentInChildren != null && 
		    componentInChildren.sharedMaterial != null ) {
			m_Material = componentInChildren.sharedMaterial;
		}
		gameObject.SetActive(false);
		
		isGhosting = isOther && unitType == (int)Indicator_Type.Tower;
		
		if( GameDef.IsGeneral( kind ) ) {
			gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x + 1, gameObject.transform.localScale.y + 1, 1);
		}

		transform.position = PvpMiniMap.Instance.World3DToWorldUI(worldObjTrans != null ? worldObjTrans.position : worldPosition, zPosition);
		
		// update uipos = position constantly.
		UpdateNow();
	}
	
	public void SetGhost(PvpMiniMapUnitGhost ghost) {
		this.ghost = ghost;
	}
	
	void OnDestroy() {
		if( ghost != null ) {
			ghost.ReserveDestroy();
		}
	}
	
	void UpdateNow() {
		// Disabling here also skips the reschedule at the end, so polling ends.
		if( FOWSystem.instance == null ) {
			enabled = false;
			return;
		}

		// This early return also skips the reschedule, so polling stops for good when the minimap
		// is missing or there is no transform and the world position is zero.
		if( PvpMiniMap.Instance.UiMiniMap == null ||
			(	worldObjTrans == null && 
				worldPosition == Vector3.zero ) )
			return;

		worldPosition = worldObjTrans != null ? worldObjTrans.position : worldPosition;
	

		// Towers keep the position set in SetData. Other icons move only after travelling more
		// than 0.5 units, which avoids recomputing for small jitter.
		if( unitType != (int)Indicator_Type.Tower &&
			Vector3.Distance(worldPosition, oldWorldPosition) > 0.5f ) {
			oldWorldPosition = worldPosition;
			uipos = PvpMiniMap.Instance.World3DToWorldUI(worldPosition, zPosition);
			if( _cacheTrans.position != uipos )
			{
				_cacheTrans.position = uipos;
			}
		}

		bool show = FOWSystem.instance.IsVisible(worldPosition);
		
		// isRevealed latches once the position has been seen, and it gates ghost creation.
		if( !isRevealed && show ) {
			isRevealed = true;
		}
		
		if( FOWSystem.instance != null && !FOWSystem.instance.activateFog ) {
			show = true;
		}
		
		if( m_Material ) {
			if( isGhosting &&
				isRevealed &&
				gameObject.activeInHierarchy &&  
				!show ) {

				if( ghost == null ) {
					GameObject _object = Instantiate(gameObject) as GameObject;
					// Instantiating a clone of a clone gives a doubled suffix, which is swapped
					// for (Ghost). Other names stay as they are.
					_object.name = _object.name.Replace("(Clone)(Clone)", "(Ghost)");
					
					_object.transform.parent = BattleRoomViewer.viewer.minimapobjectlist.transform;
					_object.transform.position = transform.position;
					_object.transform.localScale = transform.localScale;
					_object.transform.localRotation = transform.localRotation;
					
					// Removes the copied position component at once so the clone carries only
					// ghost behaviour.
					DestroyImmediate(_object.GetComponent<PvpMiniMapUnitPosition>());
					
					ghost = _object.AddComponent<PvpMiniMapUnitGhost>();
					ghost.SetData(this, worldPosition);
				}
				// tower position fixed
				else if( unitType != (int)Indicator_Type.Tower  && ghost.transform.position != transform.position ) { 
					ghost.transform.position = transform.position;
				}
			}
			
			// enable = false when activeSelf = false automatically.
			if( isVisible ) {
				gameObject.SetActive(show);
			}
		}
		
		// Towers are checked less often, every 2.5 to 2.75 seconds instead of 1.5 to 1.75.
		if (unitType != (int)Indicator_Type.Tower)
		    Invoke("UpdateNow", 1.5f + Random.value * 0.25f);
		else
			Invoke("UpdateNow", 2.5f + Random.value * 0.25f);
	}
	
	/// <summary>
	/// Uses only userNum: user 2 gives 0.02 + 0.05 = 0.07, so each user's icons sit on their own
	/// layer.
	/// </summary>
	private float ZPosition(int kind, int userNum, bool isOther) {
		float position = userNum * 0.01f;
		
		position += 0.05f;
		
		return position;
	}
	
	public short getID() { return mId; }
	public int getKind() { return mKind; }
}
