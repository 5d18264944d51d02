using UnityEngine;

/// <summary>
/// Measures the frame rate: a kept object counts the frames and, every UPDATE_INTERVAL seconds
/// of real time, takes frames over time as the current rate. GetFPS starts the count on its
/// first call and gives the last frame's rate until the first interval has passed; Reset starts a
/// new count.
/// Also reports the garbage collector's collections and the managed memory in use.
/// </summary>
public class Fps : MonoBehaviour
{
	public const float UPDATE_INTERVAL = 0.5f;

	private static Fps s_kInstance = null;

	private float m_fFps = 0f;
	private int m_iFrames = 0;
	private float m_fIntervalStart = 0f;

	private static Fps Instance
	{
		get
		{
			if (s_kInstance == null)
			{
				GameObject go = new GameObject("@Fps");
				DontDestroyOnLoad(go);
				s_kInstance = go.AddComponent<Fps>();
				s_kInstance.m_fIntervalStart = Time.realtimeSinceStartup;
			}
			return s_kInstance;
		}
	}

	public static float GetFPS()
	{
		Fps fps = Instance;
		if (fps.m_fFps == 0f && Time.unscaledDeltaTime > 0f)
			return 1f / Time.unscaledDeltaTime;
		return fps.m_fFps;
	}

	public static void Reset()
	{
		Fps fps = Instance;
		fps.m_fFps = 0f;
		fps.m_iFrames = 0;
		fps.m_fIntervalStart = Time.realtimeSinceStartup;
	}

	public static int GetgcCount()
	{
		return System.GC.CollectionCount(0);
	}

	public static long GetgcTotalMemory()
	{
		return System.GC.GetTotalMemory(false);
	}

	void Update()
	{
		++m_iFrames;
		float now = Time.realtimeSinceStartup;
		float elapsed = now - m_fIntervalStart;
		if (elapsed >= UPDATE_INTERVAL)
		{
			m_fFps = m_iFrames / elapsed;
			m_iFrames = 0;
			m_fIntervalStart = now;
		}
	}

	void OnDestroy()
	{
		if (s_kInstance == this)
		{
			s_kInstance = null;
		}
	}
}
