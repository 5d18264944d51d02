/*
 * Gives a stationary unit two duties on each AI tick: it uncloaks a cloaked enemy of kind 1029
 * that FindEnemy returns, and when the unit has no linked units left it recreates one of kind 1054
 * at its own position after a three-second delay. Execute filters out dead units, NATURAL players,
 * skipped intervals, state None and stopped updates before calling the state delegate, which is
 * always State_Normal.
 */
namespace Simulator
{
    public class BattleAIDogHouse : BattleAIOrder
    {
        private delegate AiStateReturn AIUPDATE();

        private AIUPDATE AiUpdate;

        private double elapsedTime = 0;
        private double remakeTime_poongsan = 0;
        private bool make_delay = false;

        public BattleAIDogHouse(BattleUnit unit)
        {
            _unit = unit;
            _room = unit.BattleRoom;
            _interval = 0.5f;
            remakeTime_poongsan = _unit.BattleRoom.ElapsedTime;

            AiUpdate = State_Normal;
        }

        public override AiStateReturn Execute(IAiStateContainer asc)
        {
            if (_unit.Dead)
                return AiStateReturn.ReleaseState;

            if (_unit.CurPlayer != null && _unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
                return AiStateReturn.NoCountState;

            // Room time is read before the interval check, so the delay stored in State_Normal is
            // measured against current time.
            elapsedTime = _unit.BattleRoom.ElapsedTime;

            if (IsSkipByInterval() || _unit.State == BattleUnit.eState.None)
                return AiStateReturn.NoCountState;

            if (_unit.stopUpdate)
                return AiStateReturn.NoCountState;

            return AiUpdate();
        }

        private AiStateReturn State_Normal()
        {
            // 은신한 적을 찾으면 은신 해제
            BattleUnit tgtEnemy = _unit.BattleRoom.FindEnemy(_unit, true);
            if (tgtEnemy != null && tgtEnemy.Kind == 1029 && tgtEnemy.Cloaking)
            {
                _unit.simViewer.ShowExclamation(3.0f);
                tgtEnemy.DeCloakingTime = 1000000;
                tgtEnemy.simViewer.SetVisiblelity(1.0f);
                tgtEnemy.simViewer.MakeInstantObject("prefabs/Effects/eff_cast_uncloaking", tgtEnemy.CenterPos, 1.0f, 3, tgtEnemy.ID);
            }

            // 연결 유닛이 없으면 3초 후 다시 만들자
            if (_unit.linkUnitCount == 0)
            {
                // make_delay arms the timer only once per empty period. For example, if links
                // reach zero at time 10, remakeTime_poongsan becomes 13 and the soldier is created
                // on the first processed tick after 13.
                if (make_delay == false)
                {
                    make_delay = true;
                    remakeTime_poongsan = elapsedTime + 3.0f;
                }
                if (remakeTime_poongsan < elapsedTime)
                {
                    make_delay = false;
                    _unit.BattleRoom.CreateLinkSoldier(_unit.UID, 1054, _unit.Level, _unit.Pos.x, _unit.Pos.z, _unit, null);
                }
            }
            return AiStateReturn.NoCountState;
        }
    }
}
