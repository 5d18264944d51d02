using UnityEngine;

/// <summary>
/// Fling, Down, Single, Multi Touch 옵션을 기기의 OS가 아닌 유니티에서 처리할 목적..
/// 버그 또는 작동방식이 요구하고자 하는 대로 나타나지 않을 수 있음.
/// 이 클래스는 최상위 클래스로 반드시 인스턴스화 해서 사용하고자 하는 클래스에서
/// 사용하고자 하는 함수에 등록해서 사용해야함...
/// </summary>
public class TouchGestureManager : GestureManager
{

	private		bool		OnSingleTouch;
	private		float		lastTime;
	private		float		firstTouchTime;
	private		Vector2		lastPosition = Vector2.zero;
	private		float		speedRate = 1.0f;
	private		Vector2		firstPosition = Vector2.zero;
	private		Vector2		deltaSpeed = Vector2.zero; 
	private		bool		OnTouchDown;

    void Start()
    {

    }

	void Update ()
    {
		// Fling runs before touch-down each frame.
		FlingProcess();

		TouchDownProcess();
	}

	/// <summary>
	/// 싱글 터치 상태임을 체크합니다.
	/// </summary>
	/// <returns></returns>
	private bool IsSingleTouch()
	{
		return (Input.touches.Length == 1);
	}

	/// <summary>
	/// 터치가 하나도 없음을 체크합니다.
	/// </summary>
	/// <returns></returns>
	private bool IsNoneTouch()
	{
		return (Input.touches.Length == 0);
	}

	/// <summary>
	/// 멀티터치 상태임을 체크합니다.
	/// </summary>
	/// <returns></returns>
	private bool IsMultiTouch()
	{
		return (Input.touches.Length > 1);
	}

	/// <summary>
	/// Fling 시도를 판별하고 Fling을 클래스 subscriptions에 알림을 보냅니다.
	/// </summary>
	private void FlingProcess()
	{
		if (CheckSingTouchOn())
		{
			Vector2 speed = Vector2.zero;

			bool bFling = CheckFling(ref speed);

			if (bFling)
			{
				deltaSpeed *= speedRate;

				// Y is sent negated so that GetVec2ByInfo's negation restores it, and subscribers
				// get the raw speed.
				string info = string.Format("[x]{0}[/][y]{1}[/]", deltaSpeed.x, -deltaSpeed.y);
				OnFling(info);
			}
		}

		// This is recorded after the check, so on the release frame the last values still come
		// from the final frame with one touch.
		if ( IsSingleTouch() )
		{
			RecordLastTouchInfo( Input.touches[0] );
		}
	}

	/// <summary>
	/// 마지막으로 터치된 위치와 시간으로 속도를 도출해냅니다.
	/// </summary>
	/// <returns></returns>
	private bool CheckFling( ref Vector2 outDelta )
	{
		Vector2 speed = lastPosition / lastTime;

		outDelta = speed;

		return true;
	}

	/// <summary>
	/// 싱글터치 시작시 첫번째 터치위치와 시간을 기억하고
	/// 싱글터치가 모두 떼어졌을때 첫번째 터치위치와 마지막 터치위치로 속도를 계산
	/// </summary>
	/// <returns></returns>
	private bool CheckSingTouchOn()
	{
		// A gesture starts on the first frame with exactly one touch. That frame never reports a
		// fling.
		if ( !OnSingleTouch && IsSingleTouch() )
		{
			OnSingleTouch = true;

			firstPosition = Input.touches[0].position;

			firstTouchTime = Time.time;
			return false;
		}

		// A second finger cancels the gesture, so no fling is reported.
		if (OnSingleTouch && IsMultiTouch())
		{
			OnSingleTouch = false;
			return false;
		}

		if ( OnSingleTouch && IsNoneTouch())
		{
			OnSingleTouch = false;

			// 모든 터치가 떼졌다..
			Vector2 deltaPos = lastPosition - firstPosition;

			float deltaTime = lastTime - firstTouchTime;

			if (deltaTime <= 0f)
			{
				return false;
			}

			// Speed is total movement over total time. Example: 300 px in 0.5 s gives 600 px/s.
			deltaSpeed = deltaPos / deltaTime;

			return true;
		}

		return false;
	}

	/// <summary>
	/// 마지막 터치 인포 기록 (타임,포지션)
	/// </summary>
	/// <param name="targetTouch"></param>
	private void RecordLastTouchInfo( Touch targetTouch )
	{
		lastTime = Time.time;

		lastPosition = targetTouch.position;
	}

	/// <summary>
	/// Down 시도를 판별하고 Down을 class subscriptions에 알림을 보냅니다.
	/// </summary>
	private void TouchDownProcess()
	{
		// Down fires once per press, at the first touch, and re-arms only after every finger is
		// lifted.
		if (!OnTouchDown && !IsNoneTouch())
		{
			Vector2 originalTouchPosition = Input.touches[0].position;

			string info = string.Format("[x]{0}[/][y]{1}[/]", originalTouchPosition.x, originalTouchPosition.y);
			OnDown(info);
			OnTouchDown = true;
		}
		else if(OnTouchDown && IsNoneTouch())
		{
			OnTouchDown = false;
		}
	}

}
