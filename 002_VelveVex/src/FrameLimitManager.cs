/*
 * Sets Unity's target frame rate for the whole game through one lazily created object that
 * survives scene loads: LimitFrame applies the stored default, TakeOffFrame sets -1 to go back to
 * the platform's default rate, and ToString reports both values.
 */
using UnityEngine;

public class FrameLimitManager : MonoBehaviour {

	static GameObject m_gFrameRoot = null;

	private static FrameLimitManager m_Inst = null;

	[SerializeField]
	private int m_iDefaultLimitFrame;
	[SerializeField]
	private int m_iCurrentFrame = 0;

	public static FrameLimitManager Instance
	{
		get
		{
			if(m_Inst == null)
			{
				m_gFrameRoot = new GameObject("@FrameLimitManager");
				m_Inst = m_gFrameRoot.AddComponent<FrameLimitManager>();
				Object.DontDestroyOnLoad(m_gFrameRoot);
			}
			return m_Inst;
		}
	}

    /// <summary>
    /// Only stores the value; it takes effect at the next LimitFrame call.
    /// </summary>
    public void SetDefaultFrame(int iDefaultListFrame)
    {
        m_iDefaultLimitFrame = iDefaultListFrame;
    }

	public void LimitFrame()
	{
		Application.targetFrameRate = m_iDefaultLimitFrame;
		// Reads the rate back from Unity so that ToString shows what is actually in force.
		m_iCurrentFrame = Application.targetFrameRate;
	}

	public void TakeOffFrame()
	{
		Application.targetFrameRate = -1;
		m_iCurrentFrame = Application.targetFrameRate;
	}

	public override string ToString()
	{
		string t = string.Format("Framerate Default {0}, Current {1}", m_iDefaultLimitFrame.ToString(), m_iCurrentFrame.ToString());
		return t;
	}

}
