using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// Preloads what a quality setting names before the game starts: the effect packs (asset bundle
/// packs whose prefabs InstantObjectManager caches) and the effects to pool up front, and fills the
/// head-up pool. The settings file is an NDT text:
///   [Pack]    one pack file a row (a path under the data folder, without the bundle suffix);
///   [Effect]  prefab path, count: InstantObjectManager.PreLoad fills its pool with count objects.
/// LoadCompleteFunc is called once every pack has loaded and the effects are pooled.
/// </summary>
public class PreLoadingSettings : MonoBehaviourSingleTon<PreLoadingSettings>
{
	public delegate void LoadCompleteFunc();

	public enum LoadType
	{
		LT_SYNC,
		LT_ASYNC
	}

	/// <summary>
	/// Set by InstantObjectManager when the effect pack has been cached.
	/// </summary>
	public bool AllPackComplete = false;

	/// <summary>
	/// Set by HeadUpManager when its pool is full.
	/// </summary>
	public bool InitializeComplete = false;

	private List<string> m_kPackList = new List<string>();
	private List<KeyValuePair<string, int>> m_kEffectList = new List<KeyValuePair<string, int>>();
	private int m_iWaitPackCnt = 0;

	public void Load( string strPath, LoadCompleteFunc func, LoadType eType )
	{
		m_kPackList.Clear();
		m_kEffectList.Clear();

		NDataReader kReader = new NDataReader();
		if ( !kReader.Load( strPath ) )
		{
			Debug.LogWarning( string.Format( "PreLoadingSettings : can't read {0}", strPath ) );
		}
		else
		{
			NDataSection kPack = kReader["Pack"];
			if ( kPack != null )
			{
				foreach ( NDataReader.Row kRow in kPack )
				{
					string strPack = kRow.GetColumn( 0 ).Trim();
					if ( strPack.Length > 0 )
						m_kPackList.Add( strPack );
				}
			}

			NDataSection kEffect = kReader["Effect"];
			if ( kEffect != null )
			{
				foreach ( NDataReader.Row kRow in kEffect )
				{
					string strPrefab;
					int iCount;
					kRow.GetColumn( 0, out strPrefab );
					kRow.GetColumn( 1, out iCount );
					if ( !string.IsNullOrEmpty( strPrefab ) && iCount > 0 )
						m_kEffectList.Add( new KeyValuePair<string, int>( strPrefab.Trim(), iCount ) );
				}
			}
		}

		AllPackComplete = ( m_kPackList.Count == 0 );

		if ( eType == LoadType.LT_ASYNC )
		{
			StartCoroutine( LoadProcess( func ) );
		}
		else
		{
			IEnumerator kProcess = LoadProcess( func );
			while ( kProcess.MoveNext() )
			{
			}
		}
	}

	private IEnumerator LoadProcess( LoadCompleteFunc func )
	{
		m_iWaitPackCnt = 0;
		foreach ( string strPack in m_kPackList )
		{
			TsLoadRequest kRequest = new TsLoadRequest( TsLoadRequest.LoadType.AssetBundleLoad_Pack, strPack );
			TsLoader kLoader = kRequest.GetLoader();
			kLoader.LoadCompleted += OnPackLoaded;
			++m_iWaitPackCnt;
			if ( !kLoader.Load() || kLoader.IsCompleted )
			{
				// A missing pack or one already cached has nothing left to wait for.
				kLoader.LoadCompleted -= OnPackLoaded;
				--m_iWaitPackCnt;
			}
		}

		while ( m_iWaitPackCnt > 0 )
		{
			yield return null;
		}
		AllPackComplete = true;

		foreach ( KeyValuePair<string, int> kEffect in m_kEffectList )
		{
			InstantObjectManager.PreLoad( kEffect.Key, kEffect.Value );
		}

		if ( func != null )
		{
			func();
		}
	}

	private void OnPackLoaded( TsLoader kLoader )
	{
		kLoader.LoadCompleted -= OnPackLoaded;
		--m_iWaitPackCnt;

		GameObject kPackRoot = ( kLoader.LoadObject != null ) ? kLoader.LoadObject.Obj as GameObject : null;
		if ( kPackRoot != null )
		{
			InstantObjectManager.EffectPreLoadComplete_Pack( kPackRoot );
		}
	}

	/// <summary>
	/// Fills HeadUpManager's pool, over several frames when useCoroutine is set.
	/// </summary>
	public void CreateHeadUpPool( bool useCoroutine )
	{
		InitializeComplete = false;
		IEnumerator kCreate = MonoBehaviourSingleTon<HeadUpManager>.Instance.CreateHeadUpPool( useCoroutine );
		if ( useCoroutine )
		{
			StartCoroutine( kCreate );
		}
		else
		{
			while ( kCreate.MoveNext() )
			{
			}
		}
	}

	public override void Release()
	{
		StopAllCoroutines();
		m_kPackList.Clear();
		m_kEffectList.Clear();
		m_iWaitPackCnt = 0;
		AllPackComplete = false;
		InitializeComplete = false;
		base.Release();
	}
}
