/*
 * Handles a unit sent out from a host. When its call move ends, it shows an exclamation, waits
 * five seconds and is then called back to the host. On reaching the host, it resets the host's
 * first magic cooldown and removes itself. The AI ends when the unit or its host dies.
 */
using BaseTable;

namespace Simulator
{
    public class BattleAIScout : BattleAIOrder
    {
        private delegate void AIUPDATE();

        private AIUPDATE AiUpdate;

        private double elapsedTime = 0;
        private double waitTime = 0;

        public BattleAIScout(BattleUnit unit)
        {
            _room = unit.BattleRoom;
            _unit = unit;
            _interval = 1.0f;

            AiUpdate = State_Normal;
        }

        public override AiStateReturn Execute(IAiStateContainer asc)
        {
            if (_unit.Dead || GameDef.IsTargetDead(_unit.hostTarget))
                return AiStateReturn.ReleaseState;

            if (_unit.CurPlayer != null && _unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
                return AiStateReturn.NoCountState;

            if (_unit.stopUpdate)
                return AiStateReturn.NoCountState;

            // Room time is stored before the interval check so the wait states compare against
            // current time.
            elapsedTime = _unit.BattleRoom.ElapsedTime;

            if (IsSkipByInterval())
                return AiStateReturn.NoCountState;

            AiUpdate();

            return AiStateReturn.CountState;

        }


        private void State_Normal()
        {
            // 도착했으면 알리고 돌아가자
            if (!_unit.CallFlag)
            {
                _unit.simViewer.ShowExclamation(3f);
                // For example, arriving at room time 30 sets waitTime to 35, and State_Return
                // starts on the first processed tick after 35.
                waitTime = elapsedTime + 5.0f;
                AiUpdate = State_ReturnWait;
            }

        }

        private void State_ReturnWait()
        {
            if (waitTime < elapsedTime)
            {
                AiUpdate = State_Return;        
            }
        }

        private void State_Return()
        {
            if (GameDef.IsTargetDead(_unit.hostTarget))
                return;

            if (!_unit.CallFlag)
            {
                // The call is issued again whenever the previous call move has ended.
                _unit.CallSoldier(_unit.hostTarget, 4.0f, true);
            }

            // This measures the distance between the two units' rectangles, built from their
            // centers and sizes; under 1 counts as returned.
            double dis = _unit.GetRectSideDistance(_unit.CenterPos, _unit.sizeX, _unit.sizeY, _unit.hostTarget.CenterPos, _unit.hostTarget.sizeX, _unit.hostTarget.sizeY);

            // 주인에게 돌아오면 주인의 쿨타임을 초기화하고 사라진다
            if (dis < 1.0f)
            {
                _unit.hostTarget.magics[0].SetMagicCoolTime(0);
                _unit.RemoveUnit();
                _unit.hostTarget.linkUnitList.Clear();
            }
        }
    }
}
