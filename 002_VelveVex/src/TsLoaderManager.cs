using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads game objects, sounds and scenes through TsLoader and keeps what it loaded by lower-case
/// file name, so a second request for the same file reuses the first load. Asynchronous loads run
/// as coroutines on this kept object; their progress (units loaded against the counts each pack
/// registers) feeds the loading bar.
/// </summary>
public class TsLoaderManager : MonoBehaviourSingleTon<TsLoaderManager>
{
	public TsLoadRequest.LoadType ObjectLoadType = TsLoadRequest.LoadType.None;
	public TsLoadRequest.LoadType SoundLoadType = TsLoadRequest.LoadType.None;
	public TsLoadRequest.LoadType SceneLoadType = TsLoadRequest.LoadType.None;

	/// <summary>
	/// True from Load_Scene until the level has loaded.
	/// </summary>
	public bool SceneAsyncStart = false;

	/// <summary>
	/// Units loaded so far, against GetTotalMaxLoadCnt.
	/// </summary>
	public int LoadCompleteCnt = 0;

	private Dictionary<string, TsLoadObject> m_kLoadObjects = new Dictionary<string, TsLoadObject>();
	private Dictionary<string, int> m_kMaxLoadCnt = new Dictionary<string, int>();
	private List<string> m_kLoadObjectLog = new List<string>();

	static string Key( string fileName )
	{
		return string.IsNullOrEmpty( fileName ) ? string.Empty : fileName.ToLower();
	}

	public TsLoadObject FindLoadObject( TsLoadRequest request )
	{
		if ( request == null )
			return null;

		return FindLoadObject( request.FileName );
	}

	public TsLoadObject FindLoadObject( string fileName )
	{
		TsLoadObject kObject = null;
		m_kLoadObjects.TryGetValue( Key( fileName ), out kObject );
		return kObject;
	}

	public void NewLoadObject( TsLoadObject loadObject )
	{
		if ( loadObject == null )
			return;

		m_kLoadObjects[Key( loadObject.fileName )] = loadObject;
		AddLoadObjectList( string.Format( "로드된 파일 : {0}", loadObject.fileName ) );
	}

	public void RemoveObjectList( TsLoadObject loadObject )
	{
		if ( loadObject == null )
			return;

		string strKey = Key( loadObject.fileName );
		TsLoadObject kObject = null;
		if ( m_kLoadObjects.TryGetValue( strKey, out kObject ) && kObject == loadObject )
		{
			m_kLoadObjects.Remove( strKey );
		}
	}

	public void AddLoadObjectList( string strLog )
	{
		m_kLoadObjectLog.Add( strLog );
	}

	/// <summary>
	/// Unloads the object loaded under this file name, whatever its reference count.
	/// </summary>
	public void Unload( string fileName )
	{
		TsLoadObject kObject = FindLoadObject( fileName );
		if ( kObject != null )
		{
			kObject.UnloadObject();
		}
	}

	public void UnloadAll()
	{
		List<TsLoadObject> kObjects = new List<TsLoadObject>( m_kLoadObjects.Values );
		foreach ( TsLoadObject kObject in kObjects )
		{
			kObject.UnloadObject();
		}
		m_kLoadObjects.Clear();
	}

	/// <summary>
	/// Loads a game object (a prefab, not an instance). LoadType.None means the object load type
	/// that Startup chose. A file missing from the asset bundles is looked for in Resources.
	/// </summary>
	public GameObject Load_Object( string filePath, TsLoadRequest.LoadType loadType = TsLoadRequest.LoadType.None )
	{
		if ( loadType == TsLoadRequest.LoadType.None )
			loadType = ObjectLoadType;

		return Load( filePath, TsLoadRequest.PostProcessType.NONE, loadType ) as GameObject;
	}

	/// <summary>
	/// Loads any resource (texture, sound, text, prefab).
	/// </summary>
	public UnityEngine.Object Load_Resouce( string filePath, TsLoadRequest.LoadType loadType = TsLoadRequest.LoadType.None )
	{
		if ( loadType == TsLoadRequest.LoadType.None )
			loadType = ObjectLoadType;

		return Load( filePath, TsLoadRequest.PostProcessType.OTHER_RESOURCE, loadType );
	}

	private UnityEngine.Object Load( string filePath, TsLoadRequest.PostProcessType objectType, TsLoadRequest.LoadType loadType )
	{
		if ( string.IsNullOrEmpty( filePath ) )
			return null;

		UnityEngine.Object kResult = null;
		if ( loadType != TsLoadRequest.LoadType.Resources && loadType != TsLoadRequest.LoadType.None )
		{
			TsLoadRequest kRequest = new TsLoadRequest( filePath, string.Empty, objectType, loadType );
			TsLoadObject kCached = FindLoadObject( kRequest );
			if ( kCached != null && kCached.Obj != null )
				return kCached.Obj;

			string strBundlePath = TsLoader.GetDataFilePath( kRequest.FilePath.ToLower().Replace( "\\", "/" ) );
			if ( System.IO.File.Exists( strBundlePath ) )
			{
				TsLoader kLoader = kRequest.Load();
				if ( kLoader.IsLoaded && kLoader.LoadObject != null )
					kResult = kLoader.LoadObject.Obj;
			}
		}

		if ( kResult == null )
		{
			TsLoadRequest kRequest = new TsLoadRequest( filePath, string.Empty, objectType, TsLoadRequest.LoadType.Resources );
			TsLoader kLoader = kRequest.Load();
			if ( kLoader.LoadObject != null )
				kResult = kLoader.LoadObject.Obj;
		}

		return kResult;
	}

	/// <summary>
	/// Starts loading a level; SceneAsyncStart stays true until it is loaded.
	/// </summary>
	public void Load_Scene( string sceneName )
	{
		SceneAsyncStart = true;
		StartCoroutine( LoadSceneASync( sceneName ) );
	}

	private IEnumerator LoadSceneASync( string sceneName )
	{
		NDebug.Log( "TsLoaderManager.Load_Scene : {0}", sceneName );

		AsyncOperation kOperation = Application.LoadLevelAsync( sceneName );
		while ( kOperation != null && !kOperation.isDone )
		{
			yield return null;
		}

		SceneAsyncStart = false;
	}

	/// <summary>
	/// Runs an asynchronous load, then tells the object's loaders that it is complete.
	/// </summary>
	public void StartLoadASync( Func<TsLoadObject, IEnumerator> loadMethod, TsLoadObject loadObject )
	{
		StartCoroutine( LoadASync( loadMethod, loadObject ) );
	}

	private IEnumerator LoadASync( Func<TsLoadObject, IEnumerator> loadMethod, TsLoadObject loadObject )
	{
		yield return StartCoroutine( loadMethod( loadObject ) );

		loadObject.OnLoadCompleted();
	}

	/// <summary>
	/// A pack registers how many units it will load under its key.
	/// </summary>
	public void AddMaxLoadCnt( string strKey, int iMaxLoadCnt )
	{
		m_kMaxLoadCnt[strKey] = iMaxLoadCnt;
	}

	public int GetTotalMaxLoadCnt()
	{
		int iTotal = 0;
		foreach ( int iCnt in m_kMaxLoadCnt.Values )
		{
			iTotal += iCnt;
		}
		return iTotal;
	}

	/// <summary>
	/// One unit of the load under strKey has loaded.
	/// </summary>
	public void Unit_LoadFunctionCall( string strKey, string strName, UnityEngine.Object obj )
	{
		++LoadCompleteCnt;
		if ( obj == null )
		{
			NDebug.LogWarning( "TsLoaderManager : {0} of {1} loaded nothing", strName, strKey );
		}
	}

	/// <summary>
	/// A whole pack has loaded; its root holds every unit.
	/// </summary>
	public void Pack_LoadFunctionCall( string strKey, GameObject packRoot )
	{
		NDebug.Log( "TsLoaderManager : pack {0} loaded ({1} of {2})", strKey, LoadCompleteCnt, GetTotalMaxLoadCnt() );
	}

	/// <summary>
	/// The load under strKey is finished: its count no longer waits in the total.
	/// </summary>
	public void CompleteLoadFunctionRemove( string strKey )
	{
		int iCnt = 0;
		if ( m_kMaxLoadCnt.TryGetValue( strKey, out iCnt ) )
		{
			m_kMaxLoadCnt.Remove( strKey );
			LoadCompleteCnt = Math.Max( 0, LoadCompleteCnt - iCnt );
		}
	}
}
