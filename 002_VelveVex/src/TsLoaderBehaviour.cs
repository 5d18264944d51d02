using UnityEngine;

/// <summary>
/// Loads the asset its Request names when the object starts (a sprite's atlas, a font, a
/// texture, a sound...) and hooks it up to the object through TsLoadPostProcess once loaded,
/// at once for a synchronous load, on completion for an asynchronous one.
/// </summary>
public class TsLoaderBehaviour : MonoBehaviour
{
	public TsLoadRequest Request = new TsLoadRequest();

	private TsLoader m_kLoader = null;

	void Start()
	{
		if ( Request == null || string.IsNullOrEmpty( Request.FilePath ) )
			return;

		m_kLoader = Request.GetLoader();
		m_kLoader.LoadCompleted += OnLoadCompleted;
		bool bLoaded = m_kLoader.Load();

		if ( m_kLoader.IsSync && bLoaded && !m_kLoader.IsCompleted )
		{
			m_kLoader.IsCompleted = true;
			OnLoadCompleted( m_kLoader );
		}
	}

	void OnLoadCompleted( TsLoader loader )
	{
		TsLoadPostProcess.DoPostProcess( this, loader );
	}
}
