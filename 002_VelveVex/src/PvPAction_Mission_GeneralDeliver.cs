/*
 * Runs a PvP mission step that succeeds when a unit comes within CheckDist of the ground point
 * (Pos_X, Pos_Y), and fails when the tracked unit or all generals are gone. With isAllGeneral, any
 * general of the local player may reach the point. Otherwise the unit of kind UnitCode is looked
 * up as a general, then as a soldier. Execute returns false on success or failure and records
 * which in isVictory. After PlayTime, IsNext reports the result to the quest manager when the step
 * ends the battle or the mission failed.
 */
using BaseTable;
using ValtaNix;
using Simulator;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvPAction_Mission_GeneralDeliver : EventTriggerSystem.Action
{
	public string UnitCode = string.Empty;

	public string TextKey = string.Empty;

	public string TextKey_Info = string.Empty;

	public int Pos_X;

	public int Pos_Y;

	/// <summary>
	/// Distance is compared with a strict less-than, so a unit exactly CheckDist away has not
	/// arrived.
	/// </summary>
	public int CheckDist = 3;

	public int EnemyTeamId = 2;

	public bool isBattleEnd;

	public bool isAllGeneral;

	private int _Kind;

	private BattlePlayer player;

	private AttackMainPvPDlg dlg;

	private float _StartTime;

	private float PlayTime = 0.8f;

	private bool isComplete;

	private BattleUnit _Unit;

	private bool isVictory;

	private string TextMsg;

	public bool Info_Active;

	private string TextMsgInfo;

	public override void OnActive()
	{
		this._Kind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(this.UnitCode, NrUnitInfoType.TYPE_ALL);
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		this.dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		this.TextMsg = NTextManager.Instance.GetText("PvP", this.TextKey, new object[]
		{
			string.Empty
		});
		this.TextMsgInfo = NTextManager.Instance.GetText("PvP", this.TextKey_Info, new object[]
		{
			string.Empty
		});
	}

	public override void Init()
	{
		this.dlg.set_mission_info_text(this.TextMsgInfo, this.Info_Active);
	}

	public override bool Execute()
	{
		string text;
		if (this.isAllGeneral)
		{
			List<BattleUnit> generalList = this.player.GetGeneralList();
			// A null or empty general list counts as a lost mission: red failure text is shown and
			// no success effect plays.
			if (generalList == null || generalList.Count <= 0)
			{
				this.isComplete = true;
				this.isVictory = false;
				this._StartTime = Time.realtimeSinceStartup;
				text = string.Format("[FF0000]{0}..!!", NTextManager.Instance.GetText("pvp", 658));
				this.dlg.set_mission_text(text);
				return false;
			}
			for (int i = 0; i < generalList.Count; i++)
			{
				BattleUnit battleUnit = generalList[i];
				if (battleUnit != null)
				{
					// The target takes the unit's own height, so only the horizontal plane matters
					// and Pos_Y is used as the z coordinate. Example: a unit at (10, 4, 12) and a
					// target of (10, 14) give distance 2, below the default CheckDist of 3.
					float num = Vector3.Distance(battleUnit.Pos.unityVector3, new Vector3((float)this.Pos_X, (float)battleUnit.Pos.y, (float)this.Pos_Y));
					if ((double)num < (double)this.CheckDist)
					{
						this.isComplete = true;
						this.isVictory = true;
						this._StartTime = Time.realtimeSinceStartup;
						text = string.Format("[00FF00]{0}", this.TextMsg);
						this.dlg.set_mission_text(text);
						this.dlg.Show_mission_success_eff();
						return false;
					}
					// A general out of range rewrites the pending text and the loop moves on to
					// the next general; null entries are skipped.
					this.isComplete = false;
					text = string.Format("{0}", this.TextMsg);
					this.dlg.set_mission_text(text);
				}
			}
		}
		else
		{
			this._Unit = this.player.GetGeneral(this._Kind);
			if (this._Unit == null)
			{
				this._Unit = this.player.GetSoldier(this._Kind);
			}
			if (this._Unit != null)
			{
				float num2 = Vector3.Distance(this._Unit.Pos.unityVector3, new Vector3((float)this.Pos_X, (float)this._Unit.Pos.y, (float)this.Pos_Y));
				if ((double)num2 < (double)this.CheckDist)
				{
					this.isComplete = true;
					this.isVictory = true;
					this._StartTime = Time.realtimeSinceStartup;
					text = string.Format("[00FF00] {0}", this.TextMsg);
					this.dlg.set_mission_text(text);
					this.dlg.Show_mission_success_eff();
					return false;
				}
				this.isComplete = false;
				text = string.Format("{0}", this.TextMsg);
				this.dlg.set_mission_text(text);
			}
			else
			{
				this.isComplete = true;
				this.isVictory = false;
				this._StartTime = Time.realtimeSinceStartup;
				text = string.Format("[FF0000]{0}..!!", NTextManager.Instance.GetText("pvp", 658));
				this.dlg.set_mission_text(text);
				return false;
			}
		}
		return true;
	}

	public override bool IsNext()
	{
		if (this.isComplete && Math.Abs(this._StartTime - Time.realtimeSinceStartup) >= this.PlayTime)
		{
			this.dlg.inactive_mission_text();
			// A successful step that does not end the battle advances without sending anything.
			if (this.isBattleEnd || !this.isVictory)
			{
				this.SendResultPacket();
			}
			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0} 장수를 X:{1}, Y:{2}로 이동시키는 미션", this.UnitCode, this.Pos_X, this.Pos_Y);
	}

	public void SendResultPacket()
	{
		// A victory sends 1, a failure 0.
		byte result = (!this.isVictory) ? (byte)0 : (byte)1;
		NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(result);
	}
}
