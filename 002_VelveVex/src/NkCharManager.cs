using PROTOCOL.COMMON;

/// <summary>
/// The character's own goods: the time-limited packages it holds, one slot per PACKAGE_TYPE
/// (a slot not held has the type PACKAGE_TYPE_TIME_MAX).
/// </summary>
public class NkCharManager : NrTSingleton<NkCharManager>
{
	public class NkPackageItem
	{
		public PACKAGE_TYPE ePackageType = PACKAGE_TYPE.PACKAGE_TYPE_TIME_MAX;
		/// <summary>
		/// Server time (ms) the package ends at.
		/// </summary>
		public long lEndTime = 0;
		/// <summary>
		/// The reward of the package's step of today.
		/// </summary>
		public PACKAGE_STEP_INFO kStepInfo = null;

		public bool IsActive( long lNow )
		{
			return ePackageType != PACKAGE_TYPE.PACKAGE_TYPE_TIME_MAX && lEndTime > lNow;
		}
	}

	public NkPackageItem[] m_cPackageItem = new NkPackageItem[(int)PACKAGE_TYPE.PACKAGE_TYPE_TIME_MAX];

	private NkCharManager()
	{
		for ( int i = 0; i < m_cPackageItem.Length; ++i )
			m_cPackageItem[i] = new NkPackageItem();
	}
}
