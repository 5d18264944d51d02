using UnityEngine;

/// <summary>
/// The object the loads of RPU.Service run on ("@WWWBehaviour", kept across scenes): each load is
/// a coroutine of this behaviour. CreateInstance makes it once.
/// </summary>
public class WWWBehaviour : MonoBehaviour
{
	static WWWBehaviour s_kInstance = null;

	public static WWWBehaviour Instance
	{
		get
		{
			if ( s_kInstance == null )
				CreateInstance();
			return s_kInstance;
		}
	}

	public static void CreateInstance()
	{
		if ( s_kInstance != null )
			return;

		GameObject kOwner = new GameObject( "@WWWBehaviour" );
		s_kInstance = kOwner.AddComponent<WWWBehaviour>();
		DontDestroyOnLoad( kOwner );
	}

	void OnDestroy()
	{
		if ( s_kInstance == this )
			s_kInstance = null;
	}
}
