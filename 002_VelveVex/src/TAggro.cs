/*
 * Tracks a single aggro target for battle input and keeps a stack count that grows when the same
 * target is picked again quickly. Aggro loads limits from the siege constant table on first use,
 * then runs SelectTarget. If a target is chosen, it raises the count, opens a short repeat window,
 * announces the choice to the simulator or server, and shows the visuals. The ring effect's size
 * follows the count, and Remove resets all shared state.
 */
using Teldetec.Framework.Stage;
using PROTOCOL.GAME.ID;
using Simulator;
using UnityEngine;

public class TAggro : NrTSingleton<TAggro>
{
	public TBaseObj nowAggroUnit;

	public int aggroCnt;

	private GameObject aggro_eff;

	/// <summary>
	/// Time.time limit within which aggro on the same unit keeps stacking instead of restarting.
	/// </summary>
	private float lastAggroTime;

	/// <summary>
	/// A value below 1 means the table has not been read. If TARGETING_MAX is absent, it stays -1
	/// and the lookup repeats on every call.
	/// </summary>
	private int AggroMaxCount = -1;

	/// <summary>
	/// Ring radius for each stack count, indexed by count minus one. Table values replace these
	/// defaults.
	/// </summary>
	private float[] AggroDistance = new float[5]
	{
		10f,
		20f,
		30f,
		40f,
		50f
	};

	private TAggro()
	{
	}

	public bool Initialize()
	{
		Remove();
		return true;
	}

	public void Aggro(TBaseObj target, long uid)
	{
		if (BattleRoomViewer.IsRTS || GameDef.IsNonTargetUnit(target.kind) || target.body != null && !target.body.activeSelf)
		{
			return;
		}
		// Loads the limits lazily, once TARGETING_MAX is found.
		if (AggroMaxCount < 1)
		{
			BaseTable.NrSiegeConstant nrSiegeConstant = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("TARGETING_MAX");
			if (nrSiegeConstant != null)
			{
				AggroMaxCount = (int)nrSiegeConstant.PARAM[0];
			}
			BaseTable.NrSiegeConstant nrSiegeConstant2 = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("TARGETING_DISTANCE");
			if (nrSiegeConstant2 != null)
			{
				for (int i = 0; i < AggroMaxCount; i++)
				{
					AggroDistance[i] = nrSiegeConstant2.PARAM[i];
				}
			}
		}
		TBaseObj selectedUnit = SelectTarget(target);
		if (selectedUnit == null)
		{
			return;
		}
		nowAggroUnit = selectedUnit;
		// Stacks up to the maximum. For example, with a maximum of 3, a count of 3 becomes 4 and
		// is clamped back to 3.
		aggroCnt++;
		if (aggroCnt > AggroMaxCount)
		{
			aggroCnt = AggroMaxCount;
		}
		// The repeat window is one second, and effectively endless during the tutorial.
		float num = 1f;
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			num = 1000000f;
		}
		lastAggroTime = Time.time + num;
		AggroMessageSend(uid);
		ShowAggro();
		ShowAggroEffect();
	}

	private void Remove()
	{
		if (aggro_eff != null)
		{
			InstantObjectManager.Remove("Prefabs/Effects/eff_grid_target_agro", aggro_eff);
			aggro_eff = null;
		}
		aggroCnt = 0;
		nowAggroUnit = null;
		lastAggroTime = 0f;
	}

	/// <summary>
	/// Clears state only when the given unit is the current target, so removing another unit leaves
	/// aggro intact.
	/// </summary>
	public void Remove(TBaseObj target)
	{
		if (nowAggroUnit == target)
		{
			Remove();
		}
	}

	/// <summary>
	/// Returns the unit to aggro and resets the count when the target changes. A repeat within the
	/// window keeps the current unit. Siege towers and walls always restart the count. A soldier or
	/// general within 1.5 units of a current soldier or general target keeps that target. Any other
	/// kind yields null, so Aggro does nothing.
	/// </summary>
	private TBaseObj SelectTarget(TBaseObj target)
	{
		if (nowAggroUnit == target && lastAggroTime > Time.time)
		{
			return target;
		}
		if (target.unitType == GameDef.eUnitType.SIEGE_TOWER || target.unitType == GameDef.eUnitType.SIEGE_WALL)
		{
			Remove();
			return target;
		}
		if (GameDef.IsSoldier(target.kind) || GameDef.IsGeneral(target.kind))
		{
			if (nowAggroUnit != null && (GameDef.IsSoldier(nowAggroUnit.kind) || GameDef.IsGeneral(nowAggroUnit.kind)))
			{
				float num = NkArithmeticF.Distance2DFromVec3(nowAggroUnit.CenterPos, target.CenterPos);
				if (num < 1.5f)
				{
					return nowAggroUnit;
				}
			}
			Remove();
			return target;
		}
		return null;
	}

	private void ShowAggroEffect()
	{
		if (aggroCnt != 0)
		{
			GameObject gameObject = InstantObjectManager.Make("Prefabs/Effects/eff_grid_attack", nowAggroUnit.dm_target.position, 0.5f, null);
			if (null != gameObject)
			{
				gameObject.SetActive(value: true);
				Animator componentInChildren = gameObject.GetComponentInChildren<Animator>();
				if (!componentInChildren.gameObject.activeInHierarchy)
				{
					return;
				}
				// Range(0, 2) returns 0 or 1, which picks one of two hit animations with equal
				// odds.
				if (UnityEngine.Random.Range(0, 2) == 0)
				{
					componentInChildren.Play("ef_attack_hit01");
					AudioManager.Instance.PlaySFX(aggro_eff, "ETC/ef_attack_ugro01", true, AudioManager.ePlayType.OVERLAP);
				}
				else
				{
					componentInChildren.Play("ef_attack_hit02");
					AudioManager.Instance.PlaySFX(aggro_eff, "ETC/ef_attack_ugro01", true, AudioManager.ePlayType.OVERLAP);
				}
			}
		}
	}

	private void ShowAggro()
	{
		if (aggroCnt == 0 || nowAggroUnit == null)
		{
			Remove();
		}
		else
		{
			if (aggro_eff == null)
			{
				string text = "Prefabs/Effects/eff_grid_target_agro";
				if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
				{
					text = "Prefabs/Effects/eff_grid_target_agro";
				}
				GameObject gameObject = null;
				if (nowAggroUnit.baseGO != null)
				{
					gameObject = NkUtil.GetChild(nowAggroUnit.baseGO, "dm_target");
					if (gameObject != null)
					{
						aggro_eff = InstantObjectManager.Make(text, nowAggroUnit.dm_target.position, 0f, gameObject);
					}
					else
					{
						aggro_eff = InstantObjectManager.Make(text, nowAggroUnit.CenterPos, 0f, nowAggroUnit.baseGO);
					}
				}
				else
				{
					aggro_eff = InstantObjectManager.Make(text, nowAggroUnit.CenterPos, 0f, null);
				}
			}
			// For example, a count of 2 with a radius of 20 scales the ring to 40 on x and z.
			float num = AggroDistance[aggroCnt - 1] * 2f;
			aggro_eff.transform.localScale = new Vector3(num, 1f, num);
			Animator componentInChildren = aggro_eff.GetComponentInChildren<Animator>();
			if (!(componentInChildren == null) && componentInChildren.gameObject.activeInHierarchy)
			{
				// Restarts the ring animation so that each new stack replays it.
				componentInChildren.Play(0, 0, 0f);
			}
		}
	}

	private void AggroMessageSend(long uid)
	{
		// Solo play queues a simulator message two frames ahead. During BATTLE_START the same
		// target, count and frame also go to the server, so both can happen.
		if (Scene.CurScene != Scene.Type.BATTLE_READY)
		{
			if (SimBattleStage.battleRoom.IsSoloPlay)
			{
				SimBattleStage.simulator.EnqueSyncMessage(new SimMsgAggro(SimBattleStage.simulator.curSimFrame + 2, uid, nowAggroUnit.ID, aggroCnt));
			}
			if (Scene.CurScene == Scene.Type.BATTLE_START)
			{
				PROTOCOL.GAME.GS_ATTACK_TARGET_SELECT_REQ gS_ATTACK_TARGET_SELECT_REQ = new PROTOCOL.GAME.GS_ATTACK_TARGET_SELECT_REQ();
				gS_ATTACK_TARGET_SELECT_REQ.i64UID = NrTSingleton<CUser>.Instance.UID;
				gS_ATTACK_TARGET_SELECT_REQ.i16BuildID = nowAggroUnit.ID;
				gS_ATTACK_TARGET_SELECT_REQ.i32AggroCnt = aggroCnt;
				gS_ATTACK_TARGET_SELECT_REQ.i32FrameSync = SimBattleStage.simulator.curSimFrame + 2;
				PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_ATTACK_TARGET_SELECT_REQ, gS_ATTACK_TARGET_SELECT_REQ);
			}
		}
	}
}
