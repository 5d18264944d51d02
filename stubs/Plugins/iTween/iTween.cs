// Stand-in for iTween (the free tweening script): each call adds an iTween component to the
// object that moves, scales or turns it over "time" seconds of the frame loop (after "delay"),
// eased by "easetype", then sends "oncomplete" (with "oncompleteparams") to "oncompletetarget"
// (the object itself when none is named) and removes itself.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeOutExpo,
		easeOutElastic,
		spring,
		punch
	}

	private enum Kind
	{
		Move,
		Scale,
		Rotate,
		Punch,
		Shake
	}

	private Kind mKind;

	private Hashtable mArgs;

	private bool mLocal;

	private float mTime;

	private float mDelay;

	private float mElapsed;

	private EaseType mEase;

	private bool mStarted;

	private Vector3 mFrom;

	private Vector3 mTo;

	private static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.mKind = kind;
		// Keys are read in lower case, as iTween unifies the case of the names it is given.
		tween.mArgs = new Hashtable();
		foreach (DictionaryEntry arg in args)
			tween.mArgs[arg.Key.ToString().ToLower()] = arg.Value;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, args);
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Launch(target, Kind.Move, Hash("position", position, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Scale, args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Kind.Scale, Hash("scale", scale, "time", time));
	}

	/// <summary>
	/// Sets the scale to "scale" at once and tweens it back to what it was.
	/// </summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Vector3 original = target.transform.localScale;
		Hashtable copy = (Hashtable)args.Clone();
		target.transform.localScale = (Vector3)args["scale"];
		copy["scale"] = original;
		Launch(target, Kind.Scale, copy);
	}

	/// <summary>
	/// Swells the scale by "amount" and lets it spring back.
	/// </summary>
	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Punch, args);
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		Launch(target, Kind.Rotate, Hash("rotation", rotation, "time", time));
	}

	public static void RotateAdd(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.Rotate, Hash("rotation", target.transform.eulerAngles + amount, "time", time));
	}

	/// <summary>
	/// Turns the object to face the point.
	/// </summary>
	public static void LookTo(GameObject target, Vector3 looktarget, float time)
	{
		Vector3 dir = looktarget - target.transform.position;
		if (dir.sqrMagnitude < 1e-8f)
		{
			return;
		}
		Launch(target, Kind.Rotate, Hash("rotation", Quaternion.LookRotation(dir).eulerAngles, "time", time));
	}

	/// <summary>
	/// Shakes the position by up to "amount" on each axis, easing off, and ends where it began.
	/// </summary>
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.Shake, Hash("amount", amount, "time", time));
	}

	/// <summary>
	/// Stops the object's tweens where they are; none of them completes.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	private static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	private float GetFloat(string key, float def)
	{
		return mArgs.Contains(key) ? System.Convert.ToSingle(mArgs[key]) : def;
	}

	private void Begin()
	{
		mStarted = true;
		mLocal = mArgs.Contains("islocal") && (bool)mArgs["islocal"];
		mTime = GetFloat("time", 1f);
		mDelay = GetFloat("delay", 0f);
		mEase = EaseType.easeOutExpo;
		if (mArgs.Contains("easetype"))
		{
			object e = mArgs["easetype"];
			mEase = e is string ? (EaseType)System.Enum.Parse(typeof(EaseType), (string)e, true) : (EaseType)e;
		}
		Transform t = transform;
		switch (mKind)
		{
		case Kind.Move:
			mFrom = mLocal ? t.localPosition : t.position;
			mTo = (Vector3)mArgs["position"];
			if (mArgs.Contains("speed"))
			{
				float speed = GetFloat("speed", 0f);
				if (speed > 0f)
				{
					mTime = Vector3.Distance(mFrom, mTo) / speed;
				}
			}
			break;
		case Kind.Scale:
			mFrom = t.localScale;
			mTo = (Vector3)mArgs["scale"];
			break;
		case Kind.Rotate:
			mFrom = mLocal ? t.localEulerAngles : t.eulerAngles;
			mTo = (Vector3)mArgs["rotation"];
			// Turns the short way round.
			mTo = new Vector3(mFrom.x + Mathf.DeltaAngle(mFrom.x, mTo.x), mFrom.y + Mathf.DeltaAngle(mFrom.y, mTo.y), mFrom.z + Mathf.DeltaAngle(mFrom.z, mTo.z));
			break;
		case Kind.Punch:
			mFrom = t.localScale;
			mTo = (Vector3)mArgs["amount"];
			break;
		case Kind.Shake:
			mFrom = mLocal ? t.localPosition : t.position;
			mTo = (Vector3)mArgs["amount"];
			break;
		}
	}

	private void Update()
	{
		if (!mStarted)
		{
			Begin();
		}
		float dt = Time.deltaTime;
		if (mDelay > 0f)
		{
			mDelay -= dt;
			return;
		}
		mElapsed += dt;
		float p = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
		Apply(p);
		if (p >= 1f)
		{
			Complete();
		}
	}

	private void Apply(float p)
	{
		Transform t = transform;
		switch (mKind)
		{
		case Kind.Move:
			{
				Vector3 v = Vector3.LerpUnclamped(mFrom, mTo, Ease(mEase, p));
				if (mLocal)
				{
					t.localPosition = v;
				}
				else
				{
					t.position = v;
				}
				break;
			}
		case Kind.Scale:
			t.localScale = Vector3.LerpUnclamped(mFrom, mTo, Ease(mEase, p));
			break;
		case Kind.Rotate:
			{
				Vector3 v = Vector3.LerpUnclamped(mFrom, mTo, Ease(mEase, p));
				if (mLocal)
				{
					t.localEulerAngles = v;
				}
				else
				{
					t.eulerAngles = v;
				}
				break;
			}
		case Kind.Punch:
			t.localScale = mFrom + mTo * Ease(EaseType.punch, p);
			break;
		case Kind.Shake:
			{
				Vector3 v = mFrom;
				if (p < 1f)
				{
					float k = 1f - p;
					v += new Vector3(Random.Range(-mTo.x, mTo.x) * k, Random.Range(-mTo.y, mTo.y) * k, Random.Range(-mTo.z, mTo.z) * k);
				}
				if (mLocal)
				{
					t.localPosition = v;
				}
				else
				{
					t.position = v;
				}
				break;
			}
		}
	}

	private void Complete()
	{
		enabled = false;
		Destroy(this);
		if (mArgs.Contains("oncomplete"))
		{
			GameObject target = mArgs.Contains("oncompletetarget") ? (GameObject)mArgs["oncompletetarget"] : gameObject;
			if (target != null)
			{
				target.SendMessage((string)mArgs["oncomplete"], mArgs["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// The eased share of the way at p (0 to 1); punch rises and falls back to 0.
	/// </summary>
	private static float Ease(EaseType ease, float p)
	{
		switch (ease)
		{
		case EaseType.easeInQuad:
			return p * p;
		case EaseType.easeOutQuad:
			return -p * (p - 2f);
		case EaseType.easeInOutQuad:
			return p < 0.5f ? 2f * p * p : -1f + (4f - 2f * p) * p;
		case EaseType.easeOutExpo:
			return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
		case EaseType.easeOutElastic:
			if (p <= 0f || p >= 1f)
			{
				return p <= 0f ? 0f : 1f;
			}
			return Mathf.Pow(2f, -10f * p) * Mathf.Sin((p - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
		case EaseType.spring:
			p = Mathf.Clamp01(p);
			return (Mathf.Sin(p * Mathf.PI * (0.2f + 2.5f * p * p * p)) * Mathf.Pow(1f - p, 2.2f) + p) * (1f + 1.2f * (1f - p));
		case EaseType.punch:
			return p >= 1f ? 0f : Mathf.Sin(p * Mathf.PI * 3f) * (1f - p);
		}
		return p;
	}
}
