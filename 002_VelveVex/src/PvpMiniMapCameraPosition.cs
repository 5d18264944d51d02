/*
 * Each frame, places this marker on the PvP minimap at the camera follow target's spot and sizes
 * the Sprite_CameraPosition child by camera height. If the minimap sprite is unset, it adopts the
 * parent's UISprite. The child sprite, once found, is cached in a static field shared by all
 * instances.
 */
using UnityEngine;
using Simulator;

public class PvpMiniMapCameraPosition : MonoBehaviour {
	public static UISprite uiCamPos = null;
	
	void Update()
	{
		if( PvpMiniMap.Instance.UiMiniMap == null &&
		   transform.parent != null )
		{
			PvpMiniMap.Instance.UiMiniMap = transform.parent.gameObject.GetComponent<UISprite>();
		}


		if( PvpMiniMap.Instance.UiMiniMap == null )
		{
			MPLOG.LogErrorOnce("[PvpMiniMapCameraPosition] PvpMiniMap.Instance.UiMiniMap is NULL");

			return;
		}
		
		if( uiCamPos == null)
		{
			GameObject obj = NkUtil.GetChild(PvpMiniMap.Instance.UiMiniMap.gameObject, "Sprite_CameraPosition");
			if( obj != null && obj.activeSelf == false )
			{
				obj.SetActive( true );
			}
			
			if( obj != null )
			{
				uiCamPos = obj.GetComponent<UISprite>();
			}

			if( obj == null || uiCamPos == null )
			{
				MPLOG.LogErrorOnce("[PvpMiniMapCameraPosition] uiCamPos is nul obj:" + obj + " uiCamPos:" + uiCamPos + " ");

				return;
			}
		}

		
		
		Vector3 uipos = PvpMiniMap.Instance.World3DToWorldUI(MainCameraController.FollowTarget.transform.position);
		transform.position = uipos;
		if( uiCamPos != null )
		{
			if (MainCameraController.CamMain == null)
				return;
			float f = MainCameraController.CamMain.transform.position.y;
			// Maps height linearly: y 50 gives 50, y 150 gives 90, y 0 gives 30.
			f = (50f + (40f * (f - 50) / 100));
			uiCamPos.SetDimensions((int)f, (int)f);
		}
	}
}
