/*
 * Unity component placed on the body object of a CNaturalObj that drives it each frame and handles
 * its on-screen interaction. Initialize must run first: it binds the owner, strips other
 * components from the base object and, for static objects, adds a collider. Update ticks the
 * owner's AI and worker AIs and turns move flags into facing or stopping. OnClick builds up the
 * selection feedback (grid effect, shader blink, main-UI button, head-up label) and ReleaseSelect
 * tears it down. Remove, OnClickRemove and ShowProgressBar cover destruction, the removal request
 * sent to the server, and the countdown gauge.
 */
using UnityEngine;

public class CNaturalComponent : MonoBehaviour 
{
	private	CNaturalObj m_Obj;
	private GameObject	m_SelectEffect;
	private GameObject	m_HeadUp;

	private GameObject	m_ProgressBarGameObject;
	private UIProgressBar m_ProgressBar;
	private UILabel m_ProgressBarLabel;
	private Vector3		m_vCenterPos;

	/// <summary>
	/// A null owner returns before any clearing or collider setup, and m_Obj stays null.
	/// </summary>
	public void Initialize( CNaturalObj Obj )
	{
		m_Obj = Obj;
		if( m_Obj == null )
		{
			return;
		}
		AllComponentClear();
		CreateBoxCollider();
	}

	/// <summary>
	/// The object's own AI exists only for animals, so static objects skip the movement block.
	/// Worker AIs are ticked for both types.
	/// </summary>
	void Update()
	{
		if( m_Obj.GetObjAI() != null )
		{
			m_Obj.GetObjAI().Update();

			// MoveTo only sets MoveStart. It becomes Move only once the agent reports a path, so
			// the no-path stop check below cannot fire while a path is still pending.
			if( m_Obj.GetMoveStart() && m_Obj.GetNavAgent().hasPath )
			{
				m_Obj.SetMoveStart( false );
				m_Obj.SetMove( true );
			}

			if( m_Obj.GetMove() )
			{
				// Kind 6010 only turns its body along the agent's faceDirection and never goes
				// through the no-path stop below.
				if( m_Obj.GetInfo().i32Kind == 6010 )
				{
					if( m_Obj.GetBodyGameObject() != null )
					{
						m_Obj.GetBodyGameObject().transform.LookAt( m_Obj.GetBaseGameObject().transform.position + m_Obj.GetNavAgent().faceDirection );
					}
				}
				else if(m_Obj.GetNavAgent().enabled && !m_Obj.GetNavAgent().hasPath )
				{
					m_Obj.Stop();
				}
				else
				{
					m_Obj.LookAt();
				}
			}
		}
		// A slot is null until SetWork creates a worker there, and DeleteWork sets it back to
		// null.
		for( int i32Count = 0; i32Count < (int)eCONSTANT.MAX_WORKER; i32Count++ )
		{
			if( m_Obj.GetWorkerAI( i32Count ) != null )
			{
				m_Obj.GetWorkerAI( i32Count ).Update();
			}
		}
	}

	private void AllComponentClear()
	{
		Component[] ComponentList = m_Obj.GetBaseGameObject().GetComponents( typeof( Component ) );
		for( int i32Count = 0; i32Count < ComponentList.Length; i32Count++ )
		{
			// Every component on the base object except this one and its Transform is destroyed at
			// once. CNaturalObj.CreateGameObject adds the nav agent and AI after Initialize, so
			// they are not affected.
			if( ComponentList[i32Count] != this && (ComponentList[i32Count] is Transform) == false )
			{
				DestroyImmediate( ComponentList[i32Count] );
			}
		}
	}

	private void CreateBoxCollider()
	{
		// Only static objects get a collider. A missing box, or one whose size is exactly
		// Vector3.one, gets a new box sized from the footprint. For example, Size_X 4 and Size_Y 2
		// give center (-2, 1, 0) and size (4, 4, 2).
		if( m_Obj.GetInfo().i32Type == (int)CNaturalObj.eNaturalObjectType.NOT_OBJECT )
		{
			BoxCollider BoxCol = m_Obj.GetBodyGameObject().GetComponent<BoxCollider>();
			if( BoxCol == null || BoxCol.size == Vector3.one )
			{
				BoxCol = m_Obj.GetBodyGameObject().AddComponent<BoxCollider>();
				BoxCol.center = new Vector3( -( m_Obj.GetInfo().i32Size_X / 2.0f ), m_Obj.GetInfo().i32Size_Y / 2.0f, 0.0f );
				BoxCol.size = new Vector3( m_Obj.GetInfo().i32Size_X, m_Obj.GetInfo().i32Size_X, m_Obj.GetInfo().i32Size_Y );
			}
		}
	}

	private void CreateSelectEffect()
	{
		if( m_SelectEffect == null )
		{
			// The effect is scaled by the larger footprint side; for example, 3×5 gives 5.
			float fScale = m_Obj.GetInfo().i32Size_X > m_Obj.GetInfo().i32Size_Y ? m_Obj.GetInfo().i32Size_X : m_Obj.GetInfo().i32Size_Y;
			m_vCenterPos = m_Obj.GetBaseGameObject().transform.localPosition;
			// Static objects centre the effect on their footprint in cell coordinates. For
			// example, cell (10,20) with size 4×2 gives (12, 0, 21). Remove also reads
			// m_vCenterPos for its explosion position.
			if( m_Obj.GetInfo().i32Type == (int)CNaturalObj.eNaturalObjectType.NOT_OBJECT )
			{
				m_vCenterPos = new Vector3( m_Obj.GetInfo().i32Cell_X + m_Obj.GetInfo().i32Size_X / 2.0f, 0.0f, m_Obj.GetInfo().i32Cell_Y + m_Obj.GetInfo().i32Size_Y / 2.0f );
			}
			m_SelectEffect = InstantObjectManager.Make( "prefabs/effects/eff_grid_select_grid", m_vCenterPos, -1.0f, m_Obj.GetBaseGameObject(), fScale );
		}
	}

	/// <summary>
	/// The shader's _Select float is written on every material of every child renderer, including
	/// inactive ones. OnClick passes 1 and ReleaseSelect passes 0.
	/// </summary>
	private void Blink( bool bRun, float fValue = 0 )
	{
		Renderer[] Renderers = GetComponentsInChildren<Renderer>( true );
		foreach( Renderer R in Renderers )
		{
			foreach( Material M in R.materials )
			{
				M.SetFloat( "_Select", fValue );
			}
		}
	}

	private void MainUISetting( bool bActive )
	{
		// If the main form is not found, the UI button state is simply left unchanged.
		MainDlg frmMainDlg = UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New9" );
		if( null != frmMainDlg )
		{
			frmMainDlg.NaturalObjectSelectButton( m_Obj, bActive );
		}
	}

	private void ShowHeadUp( bool bActive )
	{
		if( bActive )
		{
			// The head-up shows "Lv.N" from the object's level and the name of the building-table
			// entry for this kind and level.
			m_HeadUp = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp( m_Obj.GetBaseGameObject(), "building/building_headuptext_NonLevel" );
			if( m_HeadUp != null )
			{
				UILabel uilReource = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>( m_HeadUp, "building_level" );
				UILabel uilName = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>( m_HeadUp, "building_name" );
				if( uilReource != null )
				{
					uilReource.text = string.Format( "Lv.{0}", m_Obj.GetInfo().i32Level );
					uilReource.gameObject.SetActive( true );
				}

				if( uilName != null )
				{
					BaseTable.NrBuildingInfoType eBuildingInfoType = BaseTable.NrBuildingInfoType.NONE;
					// Outside a battle room the table is queried with info type NONE.
					if( SimBattleStage.battleRoom != null )
					{
						eBuildingInfoType = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType( SimBattleStage.battleRoom.Type );
					}

					BaseTable.NrBuildingInfo Building = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( m_Obj.GetInfo().i32Kind, m_Obj.GetInfo().i32Level, eBuildingInfoType );
					if( Building != null )
					{
						uilName.text = ValtaNix.NTextManager.Instance.GetText( Building.LangType, Building.LangIDX, string.Empty );
					}
				}
			}
		}
		else
		{
			MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp( ref m_HeadUp );
		}
	}

	/// <summary>
	/// Clicks are ignored while the object is being removed, before the tutorial is finished, or in
	/// territory edit mode. Otherwise any other building selection is released before this object's
	/// selection feedback is applied.
	/// </summary>
	private void OnClick()
	{
		if( m_Obj.GetState() == CNaturalObj.eObjectState.OS_REMOVE )
		{
			return;
		}

		if( GlobalFunc.IsTutorialFinished() == false )
		{
			return;
		}

		if( NrTSingleton<CTerritoryEdit>.Instance.IsEditMode == true )
		{
			return;
		}

		NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();

		CreateSelectEffect();
		MainUISetting( true );
		Blink( true, 1.0f );
		m_Obj.SetSelect( true );
		// Only static objects get a head-up label; animals only get the effect, blink and UI
		// button.
		if( m_Obj.GetInfo().i32Type == (int)CNaturalObj.eNaturalObjectType.NOT_OBJECT )
		{
			ShowHeadUp( true );
		}
	}

	/// <summary>
	/// Reverses OnClick. The effect is returned to InstantObjectManager under the same prefab path
	/// it was made from, then blink, head-up, UI button and the owner's select flag are cleared.
	/// </summary>
	public void ReleaseSelect()
	{
		if( m_SelectEffect != null )
		{
			InstantObjectManager.Remove( "prefabs/effects/eff_grid_select_grid", m_SelectEffect );
			m_SelectEffect = null;
		}
		Blink( false, 0 );
		ShowHeadUp( false );
		MainUISetting( false );
		m_Obj.SetSelect( false );
	}

	/// <summary>
	/// Static objects get an explosion effect and a break sound. The whole base object is then
	/// destroyed, which also destroys this component on its body child.
	/// </summary>
	public void Remove()
	{
		if( m_Obj.GetInfo().i32Type == (int)CNaturalObj.eNaturalObjectType.NOT_OBJECT )
		{
			InstantObjectManager.Make( "Prefabs/Effects/eff_grid_explosion_palace", m_vCenterPos, 5.0f, null );
			AudioManager.Instance.PlaySFX( m_Obj.GetBaseGameObject(), "BUILDING/sfx_building_break", false, AudioManager.ePlayType.OVERLAP );
		}
		DeleteGameObject();
	}

	public void DeleteGameObject()
	{
		DestroyImmediate(m_Obj.GetBaseGameObject());
	}

	public void OnClickRemove()
	{
		long i64Idx = m_Obj.GetInfo().i64Idx;
		int i32Kind = m_Obj.GetInfo().i32Kind;
		int i32Level = m_Obj.GetInfo().i32Level;
		// Starts at -1, which matches neither success nor the storage limit, so if no worker is
		// available the generic interface message is shown.
		int i32Result = -1;

		// A regular worker is checked first. A cash worker is checked against the table's removal
		// time only when no regular worker is free.
		if( NrTSingleton<CTerritory>.Instance.isRegularWorkerAvailable() == true )
		{
			i32Result = (int)GameDef.eRESULTDEF.RESULT_SUCCESS;
		}
		else
		{
			BaseTable.NrNaturalObjectInfo NaturalObjectInfo = NrTSingleton<BaseTable.TableNaturalObjectInfo>.Instance.Get( i32Kind );
			if( NaturalObjectInfo != null )
			{
				bool bCheckCashWorker = false;
				if( NrTSingleton<CTerritory>.Instance.isCashWorkerAvailable( NaturalObjectInfo.m_i32RemoveTime, ref bCheckCashWorker ) == true )
				{
					i32Result = (int)GameDef.eRESULTDEF.RESULT_SUCCESS;
				}
			}
		}

		// A full rice store overrides any earlier success, so removal is refused whenever rice
		// equals its maximum storage, even with a free worker.
		if( NrTSingleton<CTerritory>.Instance.GetRice() == NrTSingleton<CTerritory>.Instance.GetMaxResourceStorage( (int)eRESOURCE.RESOURCE_TYPE_RICE ) )
		{
			i32Result = (int)GameDef.eRESULTDEF.RESULT_LIMIT_RESOURCE_STORAGE;
		}

		if( i32Result == (int)GameDef.eRESULTDEF.RESULT_SUCCESS )
		{
			PROTOCOL.GAME.GS_NATURAL_OBJECT_REMOVE_START_REQ kNetPacket = new PROTOCOL.GAME.GS_NATURAL_OBJECT_REMOVE_START_REQ();
			kNetPacket.i64Idx = i64Idx;
			kNetPacket.i32Kind = i32Kind;
			kNetPacket.i32Level = i32Level;
			PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NATURAL_OBJECT_REMOVE_START_REQ, (System.Object)kNetPacket );

			// The selection is released only after a request has actually been sent.
			NrTSingleton<TSelectBuildingManager>.Instance.ReleaseCancelSelectBuilding();
		}
		else if( i32Result == (int)GameDef.eRESULTDEF.RESULT_LIMIT_RESOURCE_STORAGE )
		{
			GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText( "Notify", (int)eMessageNotify.NotEnouthRiceForStorage ), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L );
		}
		else
		{
			GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText( "Interface", "89", string.Empty ), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L );
		}
	}

	/// <summary>
	/// The gauge head-up and its "Label" child are fetched once and cached. If either is missing,
	/// the call does nothing.
	/// </summary>
	public void ShowProgressBar( bool bActive )
	{
		if( m_ProgressBarGameObject == null )
		{
			m_ProgressBarGameObject = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetHeadUp( m_Obj.GetBaseGameObject(), "Building/build_ing_gauge_Etc2", false );
		}

		if( m_ProgressBarGameObject != null && m_ProgressBar == null )
		{
			m_ProgressBar = m_ProgressBarGameObject.GetComponent<UIProgressBar>();
			m_ProgressBarLabel = MonoBehaviourSingleTon<HeadUpManager>.Instance.GetChildControl<UILabel>( m_ProgressBarGameObject, "Label" );
		}

		if( m_ProgressBar != null && m_ProgressBarLabel != null )
		{
			m_ProgressBarGameObject.SetActive( bActive );

			if( bActive == true )
			{
				BaseTable.NrNaturalObjectInfo NaturalObjectInfo = NrTSingleton<BaseTable.TableNaturalObjectInfo>.Instance.Get( m_Obj.GetInfo().i32Kind );
				if( NaturalObjectInfo != null )
				{
					// Remaining seconds are the server removal time minus current server time, and
					// the fill is 1 − remaining / total. For example, total 100 and remaining 25
					// give 0.75, and the label shows 25 seconds.
					float fRemoveTime = m_Obj.GetInfo().i64RemoveTime - PublicMethod.GetServerCurTime();
					float fTemp = 1.0f - ( fRemoveTime / NaturalObjectInfo.m_i32RemoveTime );

					m_ProgressBar.value = fTemp;
					m_ProgressBarLabel.text = PublicMethod.ConvertTimeShortString( (int)fRemoveTime );
				}
			}
		}
	}
}
