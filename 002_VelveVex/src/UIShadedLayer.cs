using UnityEngine;

/// <summary>
/// The shaded layer laid behind a modal form: a full-screen texture of the given colour placed
/// under the form's widgets, made once per form (from the "UI/ShadedLayer" prefab) and shown
/// with it.
/// </summary>
public class UIShadedLayer : NrTSingleton<UIShadedLayer>
{
	const string LAYER_NAME = "ShadedLayer";
	const string LAYER_PREFAB = "UI/ShadedLayer";
	const int LAYER_SIZE = 4096;

	TsLoadRequest.LoadType m_eLoadType = TsLoadRequest.LoadType.None;

	private UIShadedLayer()
	{
	}

	/// <summary>
	/// The layer prefab ("UI/ShadedLayer") is loaded like the form it goes with.
	/// </summary>
	public void SetLoaderType( TsLoadRequest.LoadType eLoadType )
	{
		m_eLoadType = eLoadType;
	}

	UITexture GetLayer( GameObject uiObj )
	{
		if ( uiObj == null )
			return null;

		Transform kLayer = uiObj.transform.Find( LAYER_NAME );
		UITexture kTexture = kLayer != null ? kLayer.GetComponent<UITexture>() : null;
		if ( kTexture == null )
		{
			GameObject kObject = kLayer != null ? kLayer.gameObject : null;
			if ( kObject == null )
			{
				GameObject kPrefab = TsLoaderManager.Instance.Load_Object( LAYER_PREFAB, m_eLoadType );
				kObject = kPrefab != null ? (GameObject)Object.Instantiate( kPrefab ) : new GameObject();
				kObject.name = LAYER_NAME;
			}
			kObject.transform.parent = uiObj.transform;
			kObject.transform.localPosition = Vector3.zero;
			kObject.transform.localScale = Vector3.one;
			kObject.layer = uiObj.layer;
			kTexture = NkUtil.GuarranteeComponent<UITexture>( kObject );
			kTexture.width = LAYER_SIZE;
			kTexture.height = LAYER_SIZE;
		}
		return kTexture;
	}

	public void SetColor( GameObject uiObj, Color color )
	{
		UITexture kTexture = GetLayer( uiObj );
		if ( kTexture != null )
			kTexture.color = color;
	}

	/// <summary>
	/// Shows the layer under everything else of the form.
	/// </summary>
	public void Show( GameObject uiObj )
	{
		UITexture kTexture = GetLayer( uiObj );
		if ( kTexture == null )
			return;

		int iMinDepth = 0;
		foreach ( UIWidget kWidget in uiObj.GetComponentsInChildren<UIWidget>( true ) )
		{
			if ( kWidget != kTexture && kWidget.depth < iMinDepth )
				iMinDepth = kWidget.depth;
		}
		kTexture.depth = iMinDepth - 1;
		kTexture.gameObject.SetActive( true );
	}
}
