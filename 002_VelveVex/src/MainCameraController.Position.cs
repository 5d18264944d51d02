using UnityEngine;

/// <summary>
/// Where the main camera looks and from how high: the point of the ground it looks at (x, z) and
/// its height over that point; the camera keeps its angle and sits on its line of sight. A locked
/// camera is not moved by the player; DisableClientControl takes the unit control from the player.
/// </summary>
public partial class MainCameraController
{
	/// <summary>
	/// The range the player's zoom keeps the height in.
	/// </summary>
	public float HEIGHT_Min = 25f;
	public float HEIGHT_Max = 110f;

	/// <summary>
	/// Set when the player may not select or order units.
	/// </summary>
	public bool DisableClientControl = false;

	/// <summary>
	/// Set while the camera follows a drag on the minimap.
	/// </summary>
	public bool isMoveMinimap = false;

	private Vector3 m_vLookAt = Vector3.zero;
	private float m_fHeight = 100f;
	private bool m_bCameraLock = false;

	private bool m_bMoving = false;
	private Vector3 m_vMoveFrom = Vector3.zero;
	private Vector3 m_vMoveTo = Vector3.zero;
	private float m_fMoveTime = 0f;
	private float m_fMoveElapsed = 0f;

	public float Height
	{
		get { return m_fHeight; }
	}

	public void SetHeight( float fHeight )
	{
		m_fHeight = fHeight;
		ApplyCameraPos();
	}

	/// <summary>
	/// Zooms out by fSize (in by a negative size), within HEIGHT_Min and HEIGHT_Max.
	/// </summary>
	public void AddCamSize( float fSize )
	{
		m_fHeight = Mathf.Clamp( m_fHeight + fSize, HEIGHT_Min, HEIGHT_Max );
		ApplyCameraPos();
	}

	/// <summary>
	/// Looks at the point (x, z) of the ground.
	/// </summary>
	public void SetCameraPos( float x, float z )
	{
		m_bMoving = false;
		m_vLookAt = new Vector3( x, 0f, z );
		ApplyCameraPos();
	}

	/// <summary>
	/// Moves the camera to look at the point (x, z) of the ground, evenly over fTime seconds (at
	/// once when fTime is not positive). A SetCameraPos on the way ends the move.
	/// </summary>
	/// <summary>
	/// As SetCameraPos, from a place of the battle simulator (its coordinates are doubles).
	/// </summary>
	public void SetCameraPos( double x, double z )
	{
		SetCameraPos( (float)x, (float)z );
	}

	public void MoveCamera( float x, float z, float fTime = 0f )
	{
		if ( fTime <= 0f )
		{
			SetCameraPos( x, z );
			return;
		}

		m_vMoveFrom = m_vLookAt;
		m_vMoveTo = new Vector3( x, 0f, z );
		m_fMoveTime = fTime;
		m_fMoveElapsed = 0f;
		m_bMoving = true;
	}

	void Update()
	{
		UpdateDeployTouch();
		UpdateBuildTouch();
		UpdateSelectTouch();
		if ( !m_bMoving )
			return;

		m_fMoveElapsed += Time.deltaTime;
		float fRate = Mathf.Clamp01( m_fMoveElapsed / m_fMoveTime );
		m_vLookAt = Vector3.Lerp( m_vMoveFrom, m_vMoveTo, fRate );
		if ( fRate >= 1f )
			m_bMoving = false;
		ApplyCameraPos();
	}

	/// <summary>
	/// The point of the ground the camera looks at.
	/// </summary>
	public Vector3 GetCameraPos()
	{
		return m_vLookAt;
	}

	public void SetCameraLock( bool bLock )
	{
		m_bCameraLock = bLock;
	}

	public bool IsCameraLock()
	{
		return m_bCameraLock;
	}

	/// <summary>
	/// Puts the camera on its line of sight through the looked-at point, m_fHeight above it
	/// (straight above when it does not look down).
	/// </summary>
	void ApplyCameraPos()
	{
		Vector3 vForward = transform.forward;
		if ( vForward.y < -0.0001f )
			transform.position = m_vLookAt - vForward * ( m_fHeight / -vForward.y );
		else
			transform.position = m_vLookAt + Vector3.up * m_fHeight;
	}
}
