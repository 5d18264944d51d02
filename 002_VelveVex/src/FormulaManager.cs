using PROTOCOL.COMMON;

/// <summary>
/// Values the game works out from the character's state.
/// </summary>
public class FormulaManager : NrTSingleton<FormulaManager>
{
	private FormulaManager()
	{
	}

	/// <summary>
	/// The reward step of today of the first package the character holds that has not ended; null
	/// when none.
	/// </summary>
	public PACKAGE_STEP_INFO GetActivePackageEventStepInfo()
	{
		long lNow = PublicMethod.GetServerCurTime();
		foreach ( NkCharManager.NkPackageItem kItem in NrTSingleton<NkCharManager>.Instance.m_cPackageItem )
		{
			if ( kItem.IsActive( lNow ) && kItem.kStepInfo != null )
				return kItem.kStepInfo;
		}
		return null;
	}
}
