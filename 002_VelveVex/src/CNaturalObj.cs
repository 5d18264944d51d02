/*
 * Client-side model of one natural object on the territory map, built from a server info record.
 * It is either NOT_OBJECT, a static footprint that blocks map cells, or NOT_ANIMAL, a moving unit
 * with a nav agent, animator and AI. CreateGameObject instantiates the prefab, attaches
 * CNaturalComponent and then, by type, registers the map block or sets up navigation and AI.
 * SetWork records a work entry and spawns worker units with their own AIs, and DeleteWork removes
 * them. Movement runs through MoveTo, the component's per-frame promotion from MoveStart to Move,
 * and Stop. PlayAnimation treats the die animation as terminal.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CNaturalObj 
{
	public enum eNaturalObjectType
	{
		NOT_NONE,
		NOT_ANIMAL,
		NOT_OBJECT,
		NOT_MAX
	}

	public enum eObjectState
	{
		OS_NONE,
		OS_CREATE,
		OS_REMOVE,
		OS_MAX
	}

	/// <summary>
	/// Server-supplied record read throughout for kind, type, cell position, footprint size, level
	/// and removal time. Set replaces it, while SetPosition and SetRemoveTime write single fields.
	/// </summary>
	PROTOCOL.COMMON.NATURAL_OBJECT_INFO			m_tInfo = new PROTOCOL.COMMON.NATURAL_OBJECT_INFO();
	/// <summary>
	/// Stays null when CreateGameObject finds no table entry or prefab. Remove, DeleteGameObject
	/// and ShowProgressBar then do nothing.
	/// </summary>
	CNaturalComponent							m_Component;
	List<CWork>									m_WorkList = new List<CWork>();
	CNaturalObj.eObjectState					m_eState;
	bool										m_bSelect;
	TerritoryAIBehavior							m_ObjAI;

	/// <summary>
	/// Starts idle. Once die has been requested, PlayAnimation ignores every later request.
	/// </summary>
	GameDef.eAni								m_eAniState = GameDef.eAni.eANI_IDLE;

	/// <summary>
	/// Parallel to m_WorkerAI and indexed by worker slot 0 to MAX_WORKER−1. CreateWorkerObject
	/// fills both for a slot, and DeleteWork clears both.
	/// </summary>
	TBaseObj[]									m_WorkerObj = new TBaseObj[(int)eCONSTANT.MAX_WORKER];
	TerritoryAIBehavior[]						m_WorkerAI = new TerritoryAIBehavior[(int)eCONSTANT.MAX_WORKER];
	NavGridAgent								m_NavAgent;
	
	GameObject									m_BodyGameObject;
	GameObject									m_BaseGameObject;
	Animator									m_AnimatorClip;
	BaseTable.NrCharAniInfo						m_AniInfo;

	/// <summary>
	/// MoveTo sets MoveStart, the component's Update turns it into Move once the agent has a path,
	/// and Stop clears Move.
	/// </summary>
	bool										m_bMoveStart;
	bool										m_bMove;

	public void Set( PROTOCOL.COMMON.NATURAL_OBJECT_INFO tInfo )
	{
		m_tInfo = tInfo;
	}

	public PROTOCOL.COMMON.NATURAL_OBJECT_INFO GetInfo()
	{
		return m_tInfo;
	}

	public CNaturalComponent GetComponent()
	{
		return m_Component;
	}

	public eObjectState GetState()
	{
		return m_eState;
	}

	public void SetState( eObjectState eState )
	{
		m_eState = eState;
	}

	public void SetSelect( bool bSelect )
	{
		m_bSelect = bSelect;
	}

	public bool GetSelect()
	{
		return m_bSelect;
	}

	public TerritoryAIBehavior GetObjAI()
	{
		return m_ObjAI;
	}

	/// <summary>
	/// The index must lie in 0 to MAX_WORKER−1, or the array access throws.
	/// </summary>
	public TerritoryAIBehavior GetWorkerAI( int iIDX )
	{
		return m_WorkerAI[iIDX];
	}

	public GameDef.eAni GetAIState()
	{
		return m_eAniState;
	}

	public bool GetMoveStart()
	{
		return m_bMoveStart;
	}

	public void SetMoveStart( bool bStart)
	{
		m_bMoveStart = bStart;
	}

	public bool GetMove()
	{
		return m_bMove;
	}

	public void SetMove( bool bMove )
	{
		m_bMove = bMove;
	}

	/// <summary>
	/// Only the info record changes. The game object and any registered map block stay where they
	/// are.
	/// </summary>
	public void SetPosition( int i32Cell_X, int i32Cell_Y )
	{
		m_tInfo.i32Cell_X = i32Cell_X;
		m_tInfo.i32Cell_Y = i32Cell_Y;
	}

	/// <summary>
	/// CreateGameObject must have run, because the body object is read below. Animal workers are
	/// offset by the collider's x/z size plus one.
	/// </summary>
	public void SetWork( long i64WorkerID, long uid, long targetidx, int kind,int SkillKind, GameDef.eCOMMAND_TYPE commandtype, long completetime,bool prisoner_used ,bool cashWorker_used)
	{
		CWork cWork = new CWork();
		cWork.Set( i64WorkerID , uid, targetidx, kind, SkillKind,commandtype, completetime, prisoner_used, cashWorker_used );
		m_WorkList.Add( cWork );

		float fCell_X = 0f;
		float fCell_Y = 0f;

		int iWorkerKind = 0;

		float fScale_X = 0f;
		float fScale_Y = 0f;

		BoxCollider Col = m_BodyGameObject.GetComponent<BoxCollider>();

		// Without a collider both offsets are 0, so animal workers all spawn on the animal's own
		// position.
		if( Col != null )
		{
			fScale_X = Col.size.x + 1.0f;
			fScale_Y = Col.size.z + 1.0f;
		}
		for( int i32Count = 0; i32Count < (int)eCONSTANT.MAX_WORKER; i32Count++ )
		{
			if(m_tInfo.i32Type == (int)eNaturalObjectType.NOT_OBJECT)
			{
                // A static object's worker spawns at the dark mine building's position, or at (0,
                // 0) when there is no such building.
                CTerritoryBuilding mineBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding((short)BaseTable.NrBuildingType.BDK_DARK_MINE);
                if (mineBuilding != null)
                {
                    fCell_X = mineBuilding.buildingObj.Pos.x;
                    fCell_Y = mineBuilding.buildingObj.Pos.z;
                }
			}
			else if(m_tInfo.i32Type == (int)eNaturalObjectType.NOT_ANIMAL)
			{
				fCell_X = GetBaseGameObject().transform.localPosition.x;
				fCell_Y = GetBaseGameObject().transform.localPosition.z;

				// Slots 0–3 take the four diagonal corners. For example, an animal at (10,5) with
				// a 2×2 collider (offset 3) gets workers at (13,8), (7,8), (7,2) and (13,2).
				switch( i32Count )
				{
				case 0:
					iWorkerKind = 1004;
					fCell_X += fScale_X;
					fCell_Y += fScale_Y;
					break;
				case 1:
					iWorkerKind = 1004;
					fCell_X -= fScale_X;
					fCell_Y += fScale_Y;
					break;
				case 2:
					iWorkerKind = 1004;
					fCell_X -= fScale_X;
					fCell_Y -= fScale_Y;
					break;
				case 3:
					iWorkerKind = 1004;
					fCell_X += fScale_X;
					fCell_Y -= fScale_Y;
					break;
				}
			}

			// Static objects use worker kind 1019 and stop after filling slot 0, so they have at
			// most one worker.
			if( m_tInfo.i32Type == (int)eNaturalObjectType.NOT_OBJECT )
			{
				iWorkerKind = 1019;
				CreateWorkerObject( i32Count, iWorkerKind, fCell_X, fCell_Y );
				break;
			}
			else
			{
				CreateWorkerObject( i32Count, iWorkerKind, fCell_X, fCell_Y );
			}
		}
	}

	private void CreateWorkerObject( int iIDX, int i32Kind, float fCell_X, float fCell_Y )
	{
		TBaseObj obj = null;
		obj = TObjectManager.CreateUnit( NrTSingleton<CUser>.Instance.UID, -1, fCell_X, fCell_Y, i32Kind, 0, 1, true, true, 1 );
        m_WorkerObj[iIDX] = obj;

		m_WorkerAI[iIDX] = new TerritoryAIBehavior();
		// The AI gets this object and the slot index, which GetWorkerObj and WorkerSound use to
		// look the worker back up.
		m_WorkerAI[iIDX].CreateNaturalWorkerAI( m_WorkerObj[iIDX], this, iIDX );
	}

	/// <summary>
	/// Removes work entries whose index matches. It then removes every worker in every slot,
	/// whichever work entry matched.
	/// </summary>
	public void DeleteWork( long i64Idx )
	{
		for( int i32Count = 0; i32Count < m_WorkList.Count; i32Count++ )
		{
			if( m_WorkList[i32Count].GetIdx() == i64Idx )
			{
				m_WorkList.Remove( m_WorkList[i32Count] );
			}
		}

		for( int i32Count = 0; i32Count < (int)eCONSTANT.MAX_WORKER; i32Count++ )
		{
			if( m_WorkerObj[i32Count] != null )
			{
				m_WorkerObj[i32Count].Remove();
				m_WorkerObj[i32Count] = null;
				m_WorkerAI[i32Count] = null;
			}
		}
	}

	public NavGridAgent GetNavAgent()
	{
		return m_NavAgent;
	}
	
	public GameObject GetBodyGameObject()
	{
		return m_BodyGameObject;
	}

	public GameObject GetBaseGameObject()
	{
		return m_BaseGameObject;
	}

	public List<CWork> GetWorkList()
	{
		return m_WorkList;
	}

	/// <summary>
	/// Does nothing before CreateGameObject has attached the component. Static objects free the
	/// cells blocked in CreateGameObject, and animals play their die animation before the component
	/// destroys the game object.
	/// </summary>
	public void Remove()
	{
		if(m_Component != null)
		{
			if( m_tInfo.i32Type == (int)eNaturalObjectType.NOT_OBJECT )
			{
				NrTSingleton<TerritoryMap>.Instance.RemoveBlock( NrTSingleton<TerritoryMap>.Instance.GetCell( m_tInfo.i32Cell_X, m_tInfo.i32Cell_Y ), m_tInfo.i32Size_X, m_tInfo.i32Size_Y );
			}
			else if(m_tInfo.i32Type == (int)eNaturalObjectType.NOT_ANIMAL)
			{
				Die();
			}

			m_Component.Remove();
		}
	}

	/// <summary>
	/// Destroys the game object without the effect, sound or map unblocking that Remove applies.
	/// </summary>
	public void DeleteGameObject()
	{
		if( m_Component != null )
		{
			m_Component.DeleteGameObject();
		}
	}

	public void CreateGameObject()
	{
		BaseTable.NrNaturalObjectInfo AniamlInfo = NrTSingleton<BaseTable.TableNaturalObjectInfo>.Instance.Get( m_tInfo.i32Kind );
		if( AniamlInfo != null )
		{
			GameObject prefabGameObject = TsLoaderManager.Instance.Load_Object( AniamlInfo.m_strPrefabName, TsLoadRequest.LoadType.None );

			if( prefabGameObject != null )
			{
				Vector3 vPos = Vector3.zero;
				m_BaseGameObject = Object.Instantiate( prefabGameObject ) as GameObject;
				m_BaseGameObject.SetActive( true );

				// The prefab needs a child named "body", which carries the component and collider.
				m_BodyGameObject = m_BaseGameObject.transform.Find( "body" ).gameObject;
				m_Component = m_BodyGameObject.AddComponent<CNaturalComponent>();
				// Initialize strips components from the base object, so the nav agent and AI are
				// added only after this call.
				m_Component.Initialize( this );

				if( m_tInfo.i32Type == (int)eNaturalObjectType.NOT_OBJECT )
				{
					m_BaseGameObject.transform.parent = TObjectManager.GetBuildingRoot();
					// Marks the footprint cells from the info record, which Remove later frees
					// with the same cell and size.
					NrTSingleton<TerritoryMap>.Instance.AddBlock( NrTSingleton<TerritoryMap>.Instance.GetCell( m_tInfo.i32Cell_X, m_tInfo.i32Cell_Y ),  m_tInfo.i32Size_X,  m_tInfo.i32Size_Y, m_tInfo.i32Kind );
					vPos = new Vector3( m_tInfo.i32Cell_X, 0.0f, m_tInfo.i32Cell_Y );
				}
				else if(m_tInfo.i32Type == (int)eNaturalObjectType.NOT_ANIMAL)
				{
					m_BaseGameObject.transform.parent = TObjectManager.GetUnitRoot();

					List<Vector3> HuntMap = NrTSingleton<TerritoryMap>.Instance.HuntMap;
					// Random.Range with int bounds excludes the maximum, so index 0 is never
					// picked. For example, 5 entries give an index from 1 to 4. With one entry or
					// none, the animal stays at the origin.
					if( HuntMap.Count > 1 )
					{
						int i32Rand = Random.Range( 1, HuntMap.Count );

						float fX = 0.0f;
						float fY = 0.0f;

						fX = HuntMap[i32Rand].x;
						fY = HuntMap[i32Rand].z;

						vPos = new Vector3( fX, 0, fY );
					}

					MakeNavAgent();
					m_AniInfo = NrTSingleton<BaseTable.TableCharAniInfo>.Instance.Get( m_tInfo.i32Kind );
					
					m_AnimatorClip = m_BaseGameObject.GetComponentInChildren<Animator>();

					m_ObjAI = new TerritoryAIBehavior();
					m_ObjAI.CreateNaturalUnitAI( this );
				}

				m_BaseGameObject.transform.localPosition = vPos;
			}
		}
	}

	/// <summary>
	/// True only when the cell exists, lies outside the battle area and IsWallNearbyCell passes
	/// with distances 4 and 2.
	/// </summary>
	public bool Check_Cell( float x, float y )
	{
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell( x, y );

		if( cell == null )
			return false;

		if( cell.IsBattleOutside() == false )
			return false;

		float fSpace = 2.0f;

		if( NrTSingleton<TerritoryMap>.Instance.IsWallNearbyCell( x, y, fSpace + 2.0f, fSpace ) == false )
			return false;

		return true;
	}

	void MakeNavAgent()
	{
		// Kinds numerically below eUNIT_LANCER get no agent, and m_NavAgent stays null.
		if( m_tInfo.i32Kind < (int)GameDef.eUNIT.eUNIT_LANCER )
		{
			return;
		}

		m_NavAgent = GetBaseGameObject().AddComponent<NavGridAgent>();
		if( m_NavAgent == null )
		{
			return;
		}

		if( m_tInfo.i32Kind == (int)GameDef.eUNIT.eUNIT_CROW )
		{
			m_NavAgent.State_BirdFlyMove();
		}
		else
		{
			m_NavAgent.State_Move();
		}
		m_NavAgent.algorithm				= NavMeshPlus.Plugin.AgentSearchAlgorithm.BV;
		m_NavAgent.useAvoidancePriority			= false;

		m_NavAgent.searchDepth				= 0;
		m_NavAgent.blockedSqrtVelocity		= 0.975f;
		m_NavAgent.checkBlockingTime		= 3.0f;

		m_NavAgent.autoDetour				= true;
		m_NavAgent.blockCondition			= NavMeshPlus.Plugin.BlockCondition.NONE;
		m_NavAgent.chkeckFowardDist			= 2.75f;

		m_NavAgent.navService				= NavMeshPlus.Plugin.NavGridMain.GetService();


		bool isBattle = false;

		// Battle, replay and monster-behaviour scenes use a 0.2 radius with medium avoidance.
		// Other scenes use a near-zero radius with no avoidance.
		if( Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE ||
			Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.REPLAY ||
			Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.MONSTER_BEHAVIOR )
		{
			isBattle						= true;
		}

		if( isBattle )
		{
			m_NavAgent.radius				= 0.2f;
			m_NavAgent.obstacleAvoidanceType= ObstacleAvoidanceType.MedQualityObstacleAvoidance;
		}
		else
		{
			m_NavAgent.radius				= 0.00001f;
			m_NavAgent.obstacleAvoidanceType= ObstacleAvoidanceType.NoObstacleAvoidance;
		}

        BaseTable.NrUnitInfo UnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( m_tInfo.i32Kind, BaseTable.NrUnitInfoType.NONE );

		m_NavAgent.acceleration				= 100.0f;
		// Walking speed comes from the unit table entry for this kind.
		m_NavAgent.speed					= UnitInfo.MoveSpeed;

		m_NavAgent.updateRotation			= true;
		m_NavAgent.updatePosition			= true;
		m_NavAgent.autoBreaking				= true;

		m_NavAgent.stoppingDistance			= 0.0f;

		m_NavAgent.angularSpeed				= 360.0f;	//angular speed degrees per second
	}

	/// <summary>
	/// With pathfinding, result is filled by SetDestinationBlindly. Otherwise the destination is
	/// set directly and -1 is returned.
	/// </summary>
	public int MoveTo( Vector3 pos, bool usePathFind = true )
	{
		int result = -1;

		if( usePathFind )
		{
			m_NavAgent.SetDestinationBlindly( pos, out result );
		}
		else
		{
			m_NavAgent.destination = pos;
		}

		PlayAnimation( GameDef.eAni.eANI_WALK, true, 1.0f );
		SetMoveStart( true );

		return result;
	}

	public void PlayAnimation( GameDef.eAni eAniState, bool forcePlay, float a_fAnimSpeed )
	{
		if( m_eAniState == GameDef.eAni.eANI_DIE )
		{
			return;
		}

		// The state is recorded before the clip and activity checks, so GetAIState reports the
		// request even when nothing is played.
		m_eAniState = eAniState;

		if( m_AniInfo != null )
		{
			if( !m_AniInfo.IsAnimation( GameDef.strAniName[(int)m_eAniState] ) )
			{
				return;
			}
		}

		if( !GetBaseGameObject().activeSelf )
		{
			return;
		}

		// A forced play restarts the clip from normalized time 0 on layer 0. Otherwise a clip that
		// is already playing continues.
		if( forcePlay )
		{
			m_AnimatorClip.Play( GameDef.strAniName[(int)m_eAniState], 0, 0.0f );
		}
		else
		{
			m_AnimatorClip.Play( GameDef.strAniName[(int)m_eAniState], 0 );
		}
	}

	public void SetRemoveTime( long i64RemoveTime )
	{
		m_tInfo.i64RemoveTime = i64RemoveTime;
	}

	public void ShowProgressBar( bool bActive )
	{
		if( m_Component != null )
		{
			m_Component.ShowProgressBar( bActive );
		}
	}

	/// <summary>
	/// The agent is halted and its path cleared, so the component's hasPath check does not restart
	/// movement.
	/// </summary>
	public void Stop()
	{
		if( m_NavAgent != null )
		{
			m_NavAgent.Stop();
			m_NavAgent.ResetPath();
		}
		PlayAnimation( GameDef.eAni.eANI_IDLE, true, 1.0f );
		if( GetBodyGameObject() != null && m_AnimatorClip != null )
		{
			if( !m_AnimatorClip.gameObject.activeInHierarchy )
			{
				return;
			}

			m_AnimatorClip.speed = 1.0f;
			m_AnimatorClip.Play( "Idle", 0 );
		}

		SetMove( false );
	}

	public void Die()
	{
		PlayAnimation( GameDef.eAni.eANI_DIE, true, 1.0f );
	}

	public void Attack()
	{
		PlayAnimation( GameDef.eAni.eANI_ATTACK, true, 1.0f );
	}

	public void WorkerSound( int iIDX )
	{
		int i32MaxSound = 0;

		// Only slave and prisoner workers have talk sounds. Other kinds play nothing. The slot
		// must be filled.
		switch( m_WorkerObj[iIDX].kind )
		{
		case (short)eCRESPAWN.eCRESPAWN_SLAVE:
			{
				i32MaxSound				= 7;
			}
			break;
		case (short)eCRESPAWN.eCRESPAWN_PRISONER:
			{
				i32MaxSound				= 7;
			}
			break;
		}

		if( i32MaxSound > 0 )
		{
			// Random.Range with int bounds excludes the maximum, so +1 picks clip 1 to 7, inserted
			// into "CHAR/<code>_attack_talk_0N".
			string strSFXName = string.Format( "CHAR/{0}_attack_talk_0{1}", m_WorkerObj[iIDX].code, Random.Range( 1, i32MaxSound + 1 ) );
			AudioManager.Instance.PlaySFXInterval( GetBaseGameObject(), strSFXName, true, AudioManager.ePlayType.OVERLAP );
		}
	}

	/// <summary>
	/// Needs the nav agent; the body is turned toward the agent's current steering target.
	/// </summary>
	public void LookAt()
	{
		GetBodyGameObject().transform.LookAt( m_NavAgent.steeringTarget );
	}

	public TBaseObj GetWorkerObj( int iIDX )
	{
		return m_WorkerObj[iIDX];
	}
}
