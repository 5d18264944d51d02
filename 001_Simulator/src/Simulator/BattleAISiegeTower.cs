/*
 * Moves a siege unit up to a wall, opens its gate and spawns two linked soldiers of kind 1053
 * beside it. State_Normal gets a goal and a facing point dst from MoveToWallSide_New. It ends the
 * move when the unit is within WallattachDist of the goal or a blocked moat cell lies just ahead.
 * MoveEnd pins the unit and switches to State_CreateArcher, which spawns the soldiers after 0.2
 * seconds and returns ReleaseState so the AI ends.
 */
using UnityEngine;
using BaseTable;

namespace Simulator
{
    public class BattleAISiegeTower : BattleAIOrder
    {
        private delegate AiStateReturn AIUPDATE();

        private AIUPDATE AiUpdate;

        private Vector3d goal = Vector3d.zero;
        private Vector3d dst = Vector3d.zero;

        private bool startMove = false;
        private bool openGate = false;
        private double elapsedTime = 0;
        private double waitTime = 0;

        public BattleAISiegeTower(BattleUnit unit)
        {
            _unit = unit;
            _room = unit.BattleRoom;
            _interval = 0.5f;

            AiUpdate = State_Normal;
        }

        public override AiStateReturn Execute(IAiStateContainer asc)
        {
            if (_unit.Dead)
                return AiStateReturn.ReleaseState;

            if (_unit.CurPlayer != null && _unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
                return AiStateReturn.NoCountState;

            elapsedTime = _unit.BattleRoom.ElapsedTime;

            if (IsSkipByInterval() || _unit.State == BattleUnit.eState.None)
                return AiStateReturn.NoCountState;

            if (_unit.stopUpdate)
                return AiStateReturn.NoCountState;

            return AiUpdate();
        }
        private AiStateReturn State_Normal()
        {
            // A unit that has gone idle while free to move gets a fresh wall move below.
            if (startMove && _unit.State == BattleUnit.eState.Idle && _unit.NonMove == false)
                startMove = false;

            // When MoveToWallSide_New finds no goal, the tick ends with CountState and the move is
            // retried on the next tick.
            if(startMove == false && openGate == false)
            {
                // 성벽 종류에 따라 다른 위치로 이동
                if (_unit.MoveToWallSide_New(_unit.CenterPos, out goal, out dst))
                    startMove = true;
                else
                    return AiStateReturn.CountState;
            }

            bool isMovedGate = false;
            if(NkArithmeticD.Distance2DFromVec3(_unit.CenterPos, goal) < _unit.Info.WallattachDist)
            {
                if (openGate == false)
                    isMovedGate = true;
            }

            // 앞쪽이 해자에 막혀 있으면 이동 종료
            if (isMovedGate == false && openGate == false)
            {
                // Probes are taken half the unit's size ahead toward the goal, and one unit to
                // each side of that point, perpendicular to the direction toward dst.
                Vector3d centerPos = _unit.CenterPos + (goal - _unit.CenterPos).normalized * (_unit.Info.Size / 2.0f);
                Vector3d left = (dst - centerPos).normalized;
                Vector3d right = (dst - centerPos).normalized;
                NkArithmeticD.RotateRight90(ref left);
                Vector3d leftPos = centerPos + left;
                NkArithmeticD.RotateLeft90(ref right);
                Vector3d rightPos = centerPos + right;

                MapCell centerCell = _unit.BattleRoom.cellManager.GetCell(centerPos.x, centerPos.z);
                MapCell leftCell = _unit.BattleRoom.cellManager.GetCell(leftPos.x, leftPos.z);
                MapCell rightCell = _unit.BattleRoom.cellManager.GetCell(rightPos.x, rightPos.z);

                // A blocked moat cell under any of the three probes ends the move, just as
                // reaching WallattachDist does.
                if (centerCell.IsATB(MapCell.eCELLATB.CELLATB_MOAT) && centerCell.Block)
                    isMovedGate = true;
                else if (leftCell.IsATB(MapCell.eCELLATB.CELLATB_MOAT) && leftCell.Block)
                    isMovedGate = true;
                else if (rightCell.IsATB(MapCell.eCELLATB.CELLATB_MOAT) && rightCell.Block)
                    isMovedGate = true;
            }

            if (isMovedGate)
                MoveEnd();

            return AiStateReturn.NoCountState;
        }

        private void MoveEnd()
        {
            _unit.simViewer.LookAt(dst);
            _unit.Stop();
            _unit.ForceNonMove = true;
            openGate = true;
            _unit.SiegeTowerOpenGate();
            // For example, stopping at room time 40 spawns the soldiers on the first processed
            // tick after 40.2.
            waitTime = elapsedTime + 0.2f;
            AiUpdate = State_CreateArcher;
        }

        private AiStateReturn State_CreateArcher()
        {
            if(waitTime < elapsedTime)
            {
                // The gate center lies 0.4 behind the unit's center, away from the goal. The
                // soldiers are placed 1.5 to its left and right, across the direction to dst.
                Vector3d gateCenter = _unit.CenterPos + (goal - _unit.CenterPos).normalized * -0.4f;
                var left = (dst - gateCenter).normalized;
                var right = (dst - gateCenter).normalized;
                NkArithmeticD.RotateRight90(ref left);
                Vector3d leftPos = gateCenter + left * 1.5f;
                NkArithmeticD.RotateLeft90(ref right);
                Vector3d rightPos = gateCenter + right * 1.5f;

                _unit.BattleRoom.CreateLinkSoldier(_unit.UID, 1053, _unit.Level, leftPos.x, leftPos.z, _unit, null);
                _unit.BattleRoom.CreateLinkSoldier(_unit.UID, 1053, _unit.Level, rightPos.x, rightPos.z, _unit, null);
                // Releasing right after the spawn makes it happen only once.
                return AiStateReturn.ReleaseState;
            }   

            return AiStateReturn.NoCountState;
        }
    }
}
