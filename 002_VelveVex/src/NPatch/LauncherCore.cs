using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

namespace NPatch.Launcher.Task
{
	/// <summary>
	/// The work of a patch, on its own thread. It scans the patch list (FinalPatchList) against the
	/// data under the local root; asks the handler to start (the sizes are known by then); installs
	/// the files the local root lacks from the packs shipped with the game (the streaming assets);
	/// then reports the data updated and the end. A file neither the local root nor the shipped
	/// packs hold is not fetched from anywhere: the patch ends in ERROR naming how many are
	/// missing. Without a patch list, the data under the local root is taken as it is.
	/// </summary>
	public class LauncherCore
	{
		public PatchThread thread = null;

		volatile NPATCHSTAGE m_eStage = NPATCHSTAGE.NONE;

		LauncherHandler m_kHandler;
		string m_strLocalRoot = string.Empty;
		string m_strPackRoot = string.Empty;
		bool m_bFirstPatch = false;
		bool m_bCallPrepackEndOnlyFirst = false;

		List<FinalPatchList.FileInfo> m_kInstall = new List<FinalPatchList.FileInfo>();
		List<FinalPatchList.FileInfo> m_kMissing = new List<FinalPatchList.FileInfo>();

		public NPATCHSTAGE Stage
		{
			get { return m_eStage; }
			set { m_eStage = value; }
		}

		/// <summary>
		/// Starts the patch of localRoot; false while one is still running. urlRoot is where a
		/// download would come from: nothing is downloaded, so it is only logged.
		/// </summary>
		public bool PatchStart( string localRoot, string urlRoot, LauncherHandler handler, string title, bool notiOnlyDownloadSize, bool isCallPrepackEndFuncOnlyFirstPatch, bool bForce, string apkVersion )
		{
			if ( thread != null && thread.IsAlive )
				return false;

			m_kHandler = handler;
			m_strLocalRoot = localRoot ?? string.Empty;
			m_strPackRoot = Application.streamingAssetsPath;
			m_bFirstPatch = Util.IsFirstPatch( m_strLocalRoot, urlRoot );
			m_bCallPrepackEndOnlyFirst = isCallPrepackEndFuncOnlyFirstPatch;

			Launcher.Instance._status.Reset();
			handler.status = Launcher.Instance._status;
			handler.errorLevel = ERRORLEVEL.SUCCESS;
			handler.errorString = string.Empty;
			handler.taskResult = TaskResult.NONE;
			handler.nowCount = 0;
			handler.preCount = 0;

			Debug.Log( string.Format( "NPatch {0} : local {1}, remote {2}, version {3}", title, m_strLocalRoot, urlRoot, apkVersion ) );

			thread = new PatchThread( Work );
			thread.Start();
			return true;
		}

		void SetStage( NPATCHSTAGE eStage )
		{
			m_eStage = eStage;
			m_kHandler.stage = eStage;
		}

		void Step()
		{
			m_kHandler.nowCount = m_kHandler.nowCount + 1;
		}

		/// <summary>
		/// Waits while the stage stays as it is (the main thread moves it on); false when aborted.
		/// </summary>
		bool WaitWhile( Func<bool> condition )
		{
			while ( condition() )
			{
				if ( thread.IsAborted )
					return false;
				Thread.Sleep( 10 );
			}
			return !thread.IsAborted;
		}

		void Work()
		{
			Status kStatus = Launcher.Instance._status;
			try
			{
				Scan( kStatus );

				SetStage( NPATCHSTAGE.CHECK_START );
				if ( !WaitWhile( () => m_kHandler.taskResult == TaskResult.NONE || m_kHandler.taskResult == TaskResult.WAIT_MAIN ) )
					return;

				if ( m_kHandler.taskResult != TaskResult.SUCCESS )
				{
					Finish( ERRORLEVEL.ERROR, "patch cancelled" );
					return;
				}

				Install( kStatus );
				if ( thread.IsAborted )
					return;

				if ( m_kMissing.Count > 0 )
				{
					Finish( ERRORLEVEL.ERROR, string.Format( "{0} files missing from the data ({1})", m_kMissing.Count, m_kMissing[0].uri ) );
					return;
				}

				if ( !m_bCallPrepackEndOnlyFirst || m_bFirstPatch )
				{
					SetStage( NPATCHSTAGE.UPDATE_DATA );
					if ( !WaitWhile( () => m_kHandler.stage == NPATCHSTAGE.UPDATE_DATA ) )
						return;
				}

				Finish( ERRORLEVEL.SUCCESS, string.Empty );
			}
			catch ( Exception e )
			{
				Finish( ERRORLEVEL.FATAL, e.Message );
			}
		}

		void Finish( ERRORLEVEL eLevel, string strError )
		{
			Launcher.Instance._status.taskType = TASKTYPE.NONE;
			m_kHandler.errorLevel = eLevel;
			m_kHandler.errorString = strError;
			SetStage( NPATCHSTAGE.FINISH );
		}

		static bool IsForThisPlatform( FinalPatchList.FileInfo kInfo )
		{
			// Android files serve every platform but iOS, as the bundles do (TsPlatform).
			if ( kInfo.ePlatform == Platform.Type.Android )
				return !TsPlatform.IsIOS;
			if ( kInfo.ePlatform == Platform.Type.IOS )
				return TsPlatform.IsIOS;
			return true;
		}

		bool IsInPlace( FinalPatchList.FileInfo kInfo )
		{
			string path = Path.Combine( m_strLocalRoot, kInfo.uri );
			if ( !File.Exists( path ) )
				return false;
			return kInfo.size <= 0 || new FileInfo( path ).Length == kInfo.size;
		}

		/// <summary>
		/// Sorts the files of the list: in place, to install from a shipped pack, or missing.
		/// </summary>
		void Scan( Status kStatus )
		{
			kStatus.taskType = TASKTYPE.SCAN;
			m_kInstall.Clear();
			m_kMissing.Clear();

			FinalPatchList.Instance.Load( m_strLocalRoot );
			foreach ( FinalPatchList.FileInfo kInfo in FinalPatchList.Instance.FilesList.Values )
			{
				if ( !IsForThisPlatform( kInfo ) || IsInPlace( kInfo ) )
					continue;

				string packPath = Path.Combine( m_strPackRoot, kInfo.uri );
				if ( File.Exists( packPath ) )
				{
					m_kInstall.Add( kInfo );
					kStatus.packInstallSize += new FileInfo( packPath ).Length;
				}
				else
				{
					m_kMissing.Add( kInfo );
					kStatus.totalDownloadSize += Math.Max( 0, kInfo.size );
				}
			}
			Step();
		}

		void Install( Status kStatus )
		{
			if ( m_kInstall.Count == 0 )
				return;

			kStatus.taskType = TASKTYPE.INSTALLPACK;
			for ( int i = 0; i < m_kInstall.Count; ++i )
			{
				if ( thread.IsAborted )
					return;

				FinalPatchList.FileInfo kInfo = m_kInstall[i];
				m_kHandler.OnStartInstallPack( kInfo.uri, i );

				string from = Path.Combine( m_strPackRoot, kInfo.uri );
				string to = Path.Combine( m_strLocalRoot, kInfo.uri );
				Directory.CreateDirectory( Path.GetDirectoryName( to ) );
				File.Copy( from, to, true );

				kStatus.packInstallProcessedSize += new FileInfo( to ).Length;
				Step();
			}
		}
	}
}
