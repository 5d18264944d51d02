using System;

namespace Simulator
{
	/// <summary>
	/// A unit's special attack, from its table row's attack_param: "COUNT/n" makes every n-th
	/// attack special, "POWER/p" makes it hit with p percent of the attack power (default
	/// 200), "EFFECT/name" shows that effect instead of the normal hit. The attacks are counted
	/// as RecordCondition reports them.
	/// </summary>
	public class BattleSpecialAttack
	{
		private BattleUnit owner;
		private int attackCount = 1;
		private double powerPercent = 200;
		private string effectName = string.Empty;
		private int attacksSinceSpecial;

		public BattleSpecialAttack(BattleUnit owner, string param)
		{
			this.owner = owner;
			string[] entries = param.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < entries.Length; ++i)
			{
				string[] args = entries[i].Split('/');
				if (args.Length < 2)
				{
					continue;
				}
				if (args[0] == "COUNT")
				{
					attackCount = Math.Max(1, int.Parse(args[1]));
				}
				else if (args[0] == "POWER")
				{
					powerPercent = double.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture);
				}
				else if (args[0] == "EFFECT")
				{
					effectName = args[1];
				}
			}
		}

		/// <summary>1 when the next attack on the target is the special one, else 0.</summary>
		public int SpecialAttackCondition(BattleUnit target, bool check)
		{
			if (GameDef.IsTargetDead(target))
			{
				return 0;
			}
			return attacksSinceSpecial + 1 >= attackCount ? 1 : 0;
		}

		/// <summary>Shows the special effect when this attack is the special one.</summary>
		public bool SpecialAttackEffect(BattleUnit target)
		{
			if (SpecialAttackCondition(target, false) <= 0 || string.IsNullOrEmpty(effectName))
			{
				return false;
			}
			owner.ShowEffectLook(string.Format("Prefabs/Effects/{0}", effectName), owner.CenterPos, target.CenterPos, 1, 2);
			return true;
		}

		/// <summary>Hits the target with the special power when this attack is the special one.</summary>
		public bool SpecialAttackAction(BattleUnit target)
		{
			if (SpecialAttackCondition(target, false) <= 0)
			{
				RecordCondition(true);
				return false;
			}
			owner.Hit(false, (int)SyncData.Round3(owner.AttackPower * powerPercent / 100.0), target);
			return true;
		}

		/// <summary>Counts an attack: a normal one (true) brings the special one nearer, a special one (false) starts over.</summary>
		public void RecordCondition(bool normalAttack)
		{
			attacksSinceSpecial = normalAttack ? attacksSinceSpecial + 1 : 0;
		}
	}
}
