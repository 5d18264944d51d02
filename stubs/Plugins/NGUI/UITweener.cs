// Stand-in for NGUI's UITweener: the base of the tweens. Once enabled it moves a factor from 0 to
// 1 over duration seconds of the frame loop's time (after delay), shaped by method and
// animationCurve; at the end of a Once tween it turns itself off and runs onFinished with
// UITweener.current set to it.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong
	}

	/// <summary>
	/// The tween whose onFinished is running.
	/// </summary>
	public static UITweener current;

	public Method method = Method.Linear;

	public Style style = Style.Once;

	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

	/// <summary>
	/// Runs on real time rather than on the scaled game time.
	/// </summary>
	public bool ignoreTimeScale = true;

	public float delay;

	public float duration = 1f;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private bool mStarted;

	private float mDelayLeft;

	private float mDuration;

	private float mAmountPerDelta = 1000f;

	private float mFactor;

	private float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	private void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		else if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
		}
		if (mDelayLeft > 0f)
		{
			return;
		}
		mFactor += amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f)
			{
				mFactor -= Mathf.Floor(mFactor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (current == null)
			{
				current = this;
				try
				{
					EventDelegate.Execute(onFinished);
				}
				finally
				{
					current = null;
				}
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void AddOnFinished(EventDelegate del)
	{
		EventDelegate.Add(onFinished, del);
	}

	/// <summary>
	/// Applies the value at factor, shaped by the method and the curve.
	/// </summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
		case Method.EaseIn:
			val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
			break;
		case Method.EaseOut:
			val = Mathf.Sin(0.5f * Mathf.PI * val);
			break;
		case Method.EaseInOut:
			val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
			break;
		case Method.BounceIn:
			val = 1f - Bounce(1f - val);
			break;
		case Method.BounceOut:
			val = Bounce(val);
			break;
		}
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
	}

	private static float Bounce(float val)
	{
		if (val < 0.363636f)
		{
			return 7.5685f * val * val;
		}
		if (val < 0.727272f)
		{
			val -= 0.545454f;
			return 7.5625f * val * val + 0.75f;
		}
		if (val < 0.90909f)
		{
			val -= 0.818181f;
			return 7.5625f * val * val + 0.9375f;
		}
		val -= 0.9545454f;
		return 7.5625f * val * val + 0.984375f;
	}

	/// <summary>
	/// Plays from the start towards the end.
	/// </summary>
	public void PlayForward()
	{
		Play(true);
	}

	/// <summary>
	/// Plays from the end back towards the start.
	/// </summary>
	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward)
		{
			mAmountPerDelta = -mAmountPerDelta;
		}
		enabled = true;
		Update();
	}

	/// <summary>
	/// Puts the tween back at its start (its end when it plays in reverse) and applies that
	/// value; the delay counts again.
	/// </summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>
	/// Adds a tween of type T to go (or takes the one it has), set to run for duration seconds
	/// from the start.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}
