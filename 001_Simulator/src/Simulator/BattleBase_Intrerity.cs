using System;

using UnityEngine;
using Simulator;

namespace Simulator
{
	public class DropLimit
	{
		private const double updateInterval = 1;

		private int max;
		private AC.ACDouble current;

		private double lastTime;	

		/// <summary>
		/// Starts full: the current amount begins equal to max.
		/// </summary>
		public DropLimit(int max)
		{
			this.max = max;
			this.current.value = max;
		}

		public int Max { get { return this.max; } private set{} }
		public double Current { get { return this.current.value; } private set{} }

		public void Update(double elapsed)
		{
			/* do nothing */
		}

		/// <summary>
		/// Adds the amount and caps the result at max; nothing sets a lower bound, so a negative
		/// amount can push current below zero.
		/// </summary>
		public void Change(float amount)
		{
			this.current.value += amount;
			this.current.value = System.Math.Min(this.current.value, (double)max);
		}

		public bool CanDrop( int space ) 
		{
			// The cast truncates toward zero, so current 2.9 with space 3 gives 2 < 3 and returns
			// false.
			int curInt = (int)current.value;
			return curInt >= space;
		}

		public void SetCurrent( double value )
		{
			// Unlike Change, this does not cap the value at max.
			current.value = value;
		}
	}

	public class Supply
	{
		private long idx;
		private int hp;
		private int maxHP;
		private int maxAmount;

		/// <summary>
		/// Total damage taken so far; the loot owed is based on this running total, not on each hit
		/// alone.
		/// </summary>
		private int accureDamage;
		private int curLoot;

		public Supply(long idx, int _hp, int amount) 
		{
			this.idx = idx;
			this.hp = _hp;
			this.maxHP = _hp;
			this.maxAmount = amount;

			this.accureDamage = 0;
			this.curLoot = 0;
		}

		public int CurLoot { get { return this.curLoot; } }
		public int MaxAmount { get { return this.maxAmount; } }
		public long IDX { get { return this.idx; } }

		public int Loot(int damage)
		{
			if( damage < 0 )
				MPLOG.LogError(string.Format("Error Loot Damage : {0}", damage));

			if( hp <= 0 )
				return 0;

			// Damage is capped at the remaining hp, so accureDamage never goes above maxHP.
			if( damage > hp)
				damage = hp;
			hp -= damage;
			accureDamage += damage;

			// Uses long so that maxAmount times the damage cannot overflow int.
			long curTotal = (long)maxAmount * accureDamage;
			long amount = (long)SyncData.Round3((double)curTotal / maxHP);
			// Returns only the part not yet paid out. Example: maxAmount 100, maxHP 50; damage 20
			// gives 100*20/50 = 40; then damage 40 is capped to 30, giving 5000/50 = 100, so 60 is
			// returned.
			long toLoot = amount - curLoot;
			if( toLoot < 0)
				MPLOG.LogError(string.Format("Error Loot Amount : {0}", toLoot));
			curLoot += (int)toLoot;

			return (int)toLoot;
		}
	}

	public class GeneralRemakeCoolTime
	{
		public int Kind;
		public double CoolTime_Start;

		private AC.ACDouble coolTime;

		public GeneralRemakeCoolTime(int Kind, double CoolTime_Start)
		{
			this.Kind = Kind;
			this.CoolTime_Start = CoolTime_Start;

			// The cool time is held in an ACDouble with a new key and starts at 0.
			coolTime = new AC.ACDouble(0, AC.Instance.NewKey);
		}
		public double CoolTime
		{
			set { coolTime.value = value; }
			get { return coolTime.value; }
		}
	}

	public class AttackAlarm
	{
		public double alarmTime;
		public Vector3d alarmPosition;

		public AttackAlarm(double _alramTime, Vector3d _alarmPosition)
		{
			alarmTime = _alramTime;
			alarmPosition = _alarmPosition;
		}
	}

	public class Siege_CastleGate
	{
		public BattleUnit unit = null;
		public Vector3d pos;

		public Siege_CastleGate(BattleUnit _unit, Vector3d _pos)
		{
			unit = _unit;
			pos = _pos;
		}
	}
}
