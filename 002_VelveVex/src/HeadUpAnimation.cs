using UnityEngine;

public class HeadUpAnimation : MonoBehaviour
{
	//-- Function
	/// <summary>
	/// headup의 Alpha를 0.0f로 변경하면서 animation 설정
	/// </summary>
	public void HeadUpAnimation_Close(GameObject go)
	{
		if(go == null) { return; }
			
		// Fades from fully visible to invisible over 0.25 seconds; the object is deactivated when
		// the tween ends.
		Fade_Animation(go, 1.0f, 0.0f,   0.25f, false);
	}
	
	/// <summary>
	/// 페이드 인/ 아웃 animation 효과
	/// </summary>
	public bool Fade_Animation(GameObject GO, float Begin, float End, float duration, bool bActive)
	{
		TweenAlpha twalpha = (TweenAlpha)GO.GetComponent<TweenAlpha>();
		
		if( twalpha )
		{
			// An existing TweenAlpha is removed first so its old callbacks cannot fire after the
			// new fade starts.
			DestroyImmediate(twalpha);
		}

		twalpha = TweenAlpha.Begin(GO, duration, End);		
		twalpha.from = Begin;

		if(bActive)
		{
			// The object must be active before the tween runs, or the fade-in would never play.
			GO.SetActive(true);
			twalpha.AddOnFinished(FadeIn_Animation_End);
		}else{
			twalpha.AddOnFinished(FadeOut_Animation_End);
		}

		return true;
	}

	/// <summary>
	/// 페이드 인 animation 후 처리
	/// </summary>
	void FadeIn_Animation_End()
	{
		TweenAlpha ta = UITweener.current as TweenAlpha;

		if(ta == null)
		{
			return;
		}

		UIPanel _UIPanel = ta.gameObject.GetComponent<UIPanel>();
		if(_UIPanel != null )
		{
			//animation이 끝난 후 alpha변화에 대한 이벤트가 일어나지 않는 경우가 있어서 메뉴상에 보이는 객체에 한해서는
			//alpha값에 대한 수정을 가해준다.
			_UIPanel.alpha = 1.0f;
		}
	}

	/// <summary>
	/// 페이드 아웃 animation 후 처리
	/// </summary>
	void FadeOut_Animation_End()
	{
		TweenAlpha ta = UITweener.current as TweenAlpha;
		
		if(ta == null)
		{
			return;
		}

		// Alpha is set back to 1 after hiding so the next time the object is shown it does not
		// appear transparent.
		ta.gameObject.SetActive(false);

		UIPanel _UIPanel = ta.gameObject.GetComponent<UIPanel>();
		if(_UIPanel != null )
		{
			//animation이 끝난 후 alpha변화에 대한 이벤트가 일어나지 않는 경우가 있어서 메뉴상에 보이는 객체에 한해서는
			//alpha값에 대한 수정을 가해준다.
			_UIPanel.alpha = 1.0f;
		}
	}

	public float UI_Animation_ScaleOut(GameObject obj, float Start, float End, float duration = 0.38f)
	{
		if(obj == null)
		{
			return 0.0f;
		}

		// Scales by the x axis only, so the result is uniform, e.g. x 2 with Start 0.5 gives
		// 1,1,1.
		float fStart = obj.transform.localScale.x * Start;
		float fEnd	 = obj.transform.localScale.x * End;

		Vector3	vBegin		= new Vector3(fStart, fStart, fStart);
		Vector3	vEnd		= new Vector3(fEnd,   fEnd,   fEnd  );
		AnimationCurve curve= new AnimationCurve();
		// The curve overshoots to 1.6 at 30% and settles at 1.0, giving a bounce effect.
		curve.keys			= new Keyframe[]{ new Keyframe(0.0f, 0.0f, 0.0f, 8.0f), new Keyframe(0.3f, 1.6f, 0.0f, 0.2f), new Keyframe(0.65f, 0.85f, 0.0f, 0.2f), new Keyframe(1.0f, 1.0f, -0.1f, 0.0f) };

		obj.transform.localScale	= vBegin;

		if(obj.GetComponent<TweenScale>() != null)
		{
			DestroyImmediate(obj.GetComponent<TweenScale>(), true);
		}

		TweenScale ts = TweenScale.Begin(obj, duration, vEnd);
		ts.animationCurve = curve;

		return duration;
	}
}
