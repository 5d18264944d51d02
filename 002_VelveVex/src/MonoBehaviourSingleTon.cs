using UnityEngine;

/// <summary>
/// A component singleton: Instance finds the one T in the scene, or makes it on a new GameObject
/// that is kept across level loads. Release destroys that object, so the next Instance makes a
/// fresh one.
/// </summary>
public class MonoBehaviourSingleTon<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_kInstance = null;

	public static T Instance
	{
		get
		{
			if ( s_kInstance == null )
			{
				s_kInstance = (T)Object.FindObjectOfType( typeof(T) );
				if ( s_kInstance == null )
				{
					GameObject kObject = new GameObject( "@" + typeof(T).Name );
					Object.DontDestroyOnLoad( kObject );
					s_kInstance = kObject.AddComponent<T>();
				}
			}
			return s_kInstance;
		}
	}

	public virtual void Release()
	{
		if ( s_kInstance == this )
		{
			s_kInstance = null;
		}

		if ( gameObject != null )
		{
			Object.Destroy( gameObject );
		}
	}
}
