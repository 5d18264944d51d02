/*
 * Login active state that creates a "@StreamingAssets" GameObject with a MonoPatchStreamingAssets
 * component keyed by this state's ToString() value. Once the base handler accepts a success or
 * failure reply, it enqueues WebViewCheckGet on its owner and returns false.
 */
using UnityEngine;



public class PatchStreamingAssets : LoginActiveState
{
	// Patcher를 위한 GameObj 생성
	private MonoPatchStreamingAssets Patcher;
	public PatchStreamingAssets()
	{
		GameObject newGameObject = new GameObject( "@StreamingAssets" );
		Patcher = newGameObject.AddComponent<MonoPatchStreamingAssets>();
		// Update를 위해 현재 등록된 액티브 키값을 설정한다.
		Patcher.SetKeyString( ToString() );
	}

	public override bool Execute( InHouse.Framework.ActiveState.IActiveStateContainer asc )
	{
		return base.Execute( asc );
	}

	public override bool SendMessageFun_Receive_Success()
	{
		if( false == base.SendMessageFun_Receive_Success() )
			return false;

		OwnerEnqueue( new WebViewCheckGet() );
		return false;
	}

	public override bool SendMessageFun_Receive_Failed()
	{
		if( false == base.SendMessageFun_Receive_Failed() )
			return false;
		
		// Failure continues to the same next state as success.
		OwnerEnqueue( new WebViewCheckGet() );
		return false;
	}
}
