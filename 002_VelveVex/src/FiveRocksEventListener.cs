using UnityEngine;

/// <summary>
/// Receives the answers of the analytics SDK's placements for FiveRocksEventManager. The SDK
/// delivers no placement content on this client, so a request ends at once as "no content":
/// the spinner the manager may have shown for it is closed.
/// </summary>
public class FiveRocksEventListener : MonoBehaviour
{
	public void RequestPlacementContent( string placementName )
	{
		Debug.Log( string.Format( "5Rocks placement {0} : no content", placementName ) );
		OnPlacementContentNone( placementName );
	}

	void OnPlacementContentNone( string placementName )
	{
		GlobalFunc.ShowLoadingSpin( false, LoadingAniDlg.eMode.CENTER );
	}
}
