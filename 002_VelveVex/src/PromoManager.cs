/// <summary>
/// The promotion shown while the game runs: started once with the billing manager and ended
/// when the game quits.
/// </summary>
public class PromoManager : NrTSingleton<PromoManager>
{
	public class Promo
	{
		private bool m_bRunning = false;

		public void PromoStart()
		{
			if ( m_bRunning )
				return;

			m_bRunning = true;
			NDebug.Log( "Promotion start" );
		}

		public void PromoEnd()
		{
			if ( !m_bRunning )
				return;

			m_bRunning = false;
			NDebug.Log( "Promotion end" );
		}
	}

	private Promo m_kPromo = new Promo();

	private PromoManager()
	{
	}

	public Promo getPromo()
	{
		return m_kPromo;
	}
}
