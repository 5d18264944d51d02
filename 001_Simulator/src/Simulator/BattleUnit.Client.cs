namespace Simulator
{
    /// <summary>
    /// The client's side of a battle unit: the side it fights on as the client's battle room
    /// names it, the units that follow it, and the attention a tap on it asks for.
    /// </summary>
    public partial class BattleUnit
    {
        private UnitFollow unitFollow = null;

        /// <summary>
        /// A unit of a defending team defends; every other team (the attackers, a solo player)
        /// attacks.
        /// </summary>
        public global::BattleRoom.eAlly Ally
        {
            get
            {
                BattleTeam team = battleRoom.GetTeam(TeamID);
                if (team != null && team.Type == BattleTeam.eTeamType.Defense)
                {
                    return global::BattleRoom.eAlly.Defense;
                }
                return global::BattleRoom.eAlly.Offense;
            }
        }

        /// <summary>
        /// The units that follow this one. Buildings lead no one, so they have none.
        /// </summary>
        public UnitFollow GetUnitFollow()
        {
            if (UnitType == GameDef.eUnitType.Building)
            {
                return null;
            }
            if (unitFollow == null)
            {
                unitFollow = new UnitFollow(this);
            }
            return unitFollow;
        }

        /// <summary>
        /// The local player marks this unit: its enemies turn their attention to him. The mark
        /// goes through the simulator's synced messages, two frames ahead, like the other
        /// commands of the player. No packet carries it to the other players, so it is only
        /// taken in solo play, where no other simulator has to stay in step.
        /// </summary>
        public void AddAggro(int aggroCnt)
        {
            if (!battleRoom.IsSoloPlay)
            {
                return;
            }
            var sim = battleRoom.simulator;
            sim.EnqueSyncMessage(new SimMsgAggro(sim.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID, ID, aggroCnt));
        }
    }
}
