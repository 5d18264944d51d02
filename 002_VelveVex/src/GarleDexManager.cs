using UnityEngine;

/// <summary>
/// The kept object "@GarleDexManager" that Startup makes: the receiver of the native GarleDex
/// callbacks, reachable through _instance once it has woken.
/// </summary>
public class GarleDexManager : MonoBehaviour
{
	public static GarleDexManager _instance;

	public static string _garleDexObjectName = "@GarleDexManager";

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if ( _instance == this )
			_instance = null;
	}
}
