using UnityEngine;

/// <summary>
/// The controller on the game's main camera. It publishes the cameras of the scene (CamMain, the
/// foreground camera CamFG1, the vignetting effect) and the object that follows the camera
/// (FollowTarget: the listener on which interface sounds play), picks the point of the ground
/// under a screen position, and keeps what a drag on the screen does (eDragMode).
/// </summary>
public partial class MainCameraController : MonoBehaviour
{
	public enum eDragMode
	{
		None,
		PickBuilding,
	}

	const string FOLLOW_TARGET_NAME = "FollowTarget";
	const string FOREGROUND_CAMERA_NAME = "CamFG1";
	const string GROUND_LAYER_NAME = "D00_Ground";
	const float PICK_DISTANCE = 10000f;

	public static Camera CamMain = null;
	public static Camera CamFG1 = null;
	public static MobileAlphaPointVignetting CamVignetting = null;
	public static GameObject FollowTarget = null;

	private eDragMode m_eDragMode = eDragMode.None;

	void Awake()
	{
		CamMain = NkUtil.GuarranteeComponent<Camera>( gameObject );
		CamVignetting = GetComponent<MobileAlphaPointVignetting>();

		Transform kForeground = transform.Find( FOREGROUND_CAMERA_NAME );
		CamFG1 = kForeground != null ? kForeground.GetComponent<Camera>() : null;

		Transform kFollow = transform.Find( FOLLOW_TARGET_NAME );
		if ( kFollow == null )
		{
			GameObject kObject = new GameObject( FOLLOW_TARGET_NAME );
			kObject.transform.parent = transform;
			kObject.transform.localPosition = Vector3.zero;
			kFollow = kObject.transform;
		}
		FollowTarget = kFollow.gameObject;
	}

	void OnDestroy()
	{
		if ( CamMain != null && CamMain.gameObject == gameObject )
		{
			CamMain = null;
			CamFG1 = null;
			CamVignetting = null;
			FollowTarget = null;
		}
	}

	public void SetDragMode( eDragMode eMode )
	{
		m_eDragMode = eMode;
	}

	/// <summary>
	/// The point of the ground (the ground layer, else the plane y = 0) under a screen position;
	/// false, with worldPos at zero, when there is no camera or the ray misses the ground.
	/// </summary>
	public static bool PickTerrain( Vector3 screenPos, out Vector3 worldPos )
	{
		worldPos = Vector3.zero;
		if ( CamMain == null )
			return false;

		Ray kRay = CamMain.ScreenPointToRay( screenPos );
		RaycastHit kHit;
		if ( Physics.Raycast( kRay, out kHit, PICK_DISTANCE, 1 << LayerMask.NameToLayer( GROUND_LAYER_NAME ) ) )
		{
			worldPos = kHit.point;
			return true;
		}

		return PickGroundPlane( kRay, out worldPos );
	}

	/// <summary>
	/// The point of the ground plane under a screen position, for aiming magic (objects on the
	/// ground are ignored).
	/// </summary>
	public static bool PickMagicTerrain( Vector3 screenPos, out Vector3 worldPos )
	{
		worldPos = Vector3.zero;
		if ( CamMain == null )
			return false;

		return PickGroundPlane( CamMain.ScreenPointToRay( screenPos ), out worldPos );
	}

	/// <summary>
	/// The point of the ground at the centre of the screen.
	/// </summary>
	public static Vector3 GetTerrainPosFromScreenCenter()
	{
		Vector3 worldPos;
		PickTerrain( new Vector3( Screen.width * 0.5f, Screen.height * 0.5f, 0f ), out worldPos );
		return worldPos;
	}

	static bool PickGroundPlane( Ray kRay, out Vector3 worldPos )
	{
		worldPos = Vector3.zero;
		if ( Mathf.Abs( kRay.direction.y ) < 0.0001f )
			return false;

		float fDistance = -kRay.origin.y / kRay.direction.y;
		if ( fDistance < 0f )
			return false;

		worldPos = kRay.GetPoint( fDistance );
		return true;
	}
}
