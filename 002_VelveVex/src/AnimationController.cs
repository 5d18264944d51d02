using UnityEngine;

/// <summary>
/// Drives the 2D sprite of a unit: what it does (eState) and which of eight ways it faces
/// (direction 0 faces +z, counting clockwise by 45 degrees). The sprite is drawn for the five
/// directions from front to back on one side; the other three are those drawn mirrored. A
/// change of state plays the animation from its start; a change of direction shows at once
/// when ForceStart asks for it.
/// </summary>
public class AnimationController : MonoBehaviour
{
	public enum eState
	{
		Idle,
		Walk,
		Attack,
		Die
	}

	public const int DIRECTION_NUM = 8;

	private eState m_eState = eState.Idle;
	private int m_iDirection = 0;
	private bool m_bSupportDieAni = true;
	private tk2dSpriteAnimator m_kAnimator = null;

	public eState State
	{
		get { return m_eState; }
	}

	public int Direction
	{
		get { return m_iDirection; }
	}

	private tk2dSpriteAnimator Animator
	{
		get
		{
			if (m_kAnimator == null)
			{
				m_kAnimator = GetComponentInChildren<tk2dSpriteAnimator>();
			}
			return m_kAnimator;
		}
	}

	public void SetState(eState state)
	{
		if (m_eState == state)
			return;

		m_eState = state;
		Play();
	}

	/// <summary>
	/// Faces the angle (degrees about y, 0 toward +z), rounded to the nearest of the eight ways.
	/// </summary>
	public void SetDirection(float angle, int kind)
	{
		int direction = Mathf.RoundToInt(angle / (360f / DIRECTION_NUM)) % DIRECTION_NUM;
		if (direction < 0)
			direction += DIRECTION_NUM;

		m_iDirection = direction;
		ApplyMirror();
	}

	public void SetDirection(Vector3 dir, int kind)
	{
		if (dir.x == 0f && dir.z == 0f)
			return;

		SetDirection(Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg, kind);
	}

	public void LookAt(Vector3 pos, int kind)
	{
		SetDirection(pos - transform.position, kind);
	}

	/// <summary>
	/// Plays the current state in the current direction from its start.
	/// </summary>
	public void ForceStart()
	{
		Play();
	}

	private void Play()
	{
		tk2dSpriteAnimator animator = Animator;
		if (animator == null)
			return;

		animator.StopAndResetFrame();
		animator.Play();
	}

	private void ApplyMirror()
	{
		// Directions 5 to 7 are 3 to 1 drawn mirrored.
		Vector3 scale = transform.localScale;
		float x = Mathf.Abs(scale.x);
		scale.x = (m_iDirection > DIRECTION_NUM / 2) ? -x : x;
		transform.localScale = scale;
	}

	/// <summary>
	/// A box to pick the unit by, over its sprite, when it has none.
	/// </summary>
	public void MakeCollider()
	{
		if (GetComponent<Collider>() != null)
			return;

		BoxCollider box = gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(1f, 1f, 1f);
	}

	public void SetColor(Color color)
	{
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
		{
			if (renderer.material != null)
			{
				renderer.material.color = color;
			}
		}
	}

	/// <summary>
	/// The unit's sprite has no death animation (the tower archers).
	/// </summary>
	public void disable_support_die_ani_manual()
	{
		m_bSupportDieAni = false;
	}

	public bool is_support_die_ani()
	{
		return m_bSupportDieAni;
	}
}
