using System.Collections.Generic;

namespace Simulator
{
	/// <summary>
	/// A side of the battle: its id, whether it attacks or defends (or plays alone), its players
	/// and the warp portals (lifts) its units may ride.
	/// </summary>
	public class BattleTeam
	{
		public enum eTeamType
		{
			Attack = 0,
			Defense = 1,
			SOLO = 2,
		}

		public List<BattlePlayer> playerList = new List<BattlePlayer>();
		public List<expedition.WarpPortal> portalList = new List<expedition.WarpPortal>();

		public BattleTeam(int id, eTeamType type)
		{
			ID = id;
			Type = type;
		}

		public int ID { get; private set; }
		public eTeamType Type { get; private set; }

		public void AddPlayer(BattlePlayer player)
		{
			if (!playerList.Contains(player))
			{
				playerList.Add(player);
			}
		}
	}
}
