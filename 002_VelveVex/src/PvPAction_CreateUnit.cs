/*
 * Spawns Count units of one kind, one every Delay seconds, starting at Point_x, Point_y and
 * stepping DropDistance cells in DropDirection after each spawn. OnActive resets the counter and
 * start cell and resolves the kind, and Init starts the timer. Each Execute call either waits or
 * queues one create message for the simulator. UnitType picks either a normal battle unit or a
 * description unit that faces LookAt.
 */
using UnityEngine;

public class PvPAction_CreateUnit : EventTriggerSystem.Action {
    public enum eAniDirection
	{
		NorthWest = 7,
		NorthEast = 1,
		West = 6,
		East = 2,
		SouthWest = 5,
		SouthEast = 3,	
	}

	public enum eDropDirection
	{
		NorthWest = 1,
		NorthEast = 3,
		SouthWest = 2,
		SouthEast = 0
	}

    public enum eDescription
    {
        BatteleUnit = 0,
        DescriptionUnit,
    }

	public string UnitCode = string.Empty;
    public int UserNumber = 1;
	public int Point_x;
	public int Point_y;
	public int Count = 1;
	public float Delay = 0.5f;
	public int DropDistance = 1;
	public eDropDirection DropDirection = eDropDirection.SouthEast;

    public eDescription UnitType = eDescription.BatteleUnit;
    public int DescriptionUnitID = 10000;    
    public eAniDirection LookAt = eAniDirection.NorthEast;

    /// <summary>
    /// Kind from the unit table, or UnitCode parsed as a number when the lookup gives a negative
    /// value; int.Parse throws if the code is not numeric.
    /// </summary>
    int UnitKind = 0;
	int _DroppedCount = 0 ;
	float _PreDropTime = 0;
    /// <summary>
    /// Cell of the next spawn, reset to the Point values in OnActive and moved after each spawn.
    /// </summary>
    int X;
    int Y;

    float angle = 0;

	public override void OnActive(){
		_DroppedCount = 0 ;
		X = Point_x;
		Y = Point_y;

		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode,BaseTable.NrUnitInfoType.UNIT);
		if (UnitKind < 0 && !string.IsNullOrEmpty(UnitCode)){
			UnitKind = int.Parse(UnitCode);
		}
	}
	
	public override void Init(){	
		// Starting the timer here means the first unit appears only after Delay seconds have
		// passed.
		_PreDropTime = Time.realtimeSinceStartup;
	}
		
	public override bool Execute(){
		// Returns true while waiting, without spawning a unit.
		if ( System.Math.Abs(_PreDropTime - Time.realtimeSinceStartup) < Delay)
			return true ;
        

		if (UnitType == eDescription.BatteleUnit)
        {
            long UID = 1;
            // User number 1 is the current user and 2 to 4 map to player IDs -2 to -4. Any other
            // number keeps UID 1 here, but -1 in the description branch.
            switch (UserNumber)
            {
                case 1: UID = NrTSingleton<CUser>.Instance.UID; break;
                case 2: UID = -2; break;
                case 3: UID = -3; break;
                case 4: UID = -4; break;
            }
            
            // Level stays 1 when no player has that UID.
            int Level = 1;
            Simulator.BattlePlayer Player = SimBattleStage.battleRoom.GetPlayer(UID);
            if (Player != null)
            {
                Level = Player.GetUnitLevel(UnitKind);
            }

            Simulator.SimMsgCreateSoldier CSM = new Simulator.SimMsgCreateSoldier
                (SimBattleStage.simulator.curSimFrame + 2,
                UID,
                UnitKind,
                Level,
                X, Y,
                isQuestDescriptionUnit: false,
                isPvPCreate: true);
            SimBattleStage.simulator.EnqueSyncMessage(CSM);
        }
        else
        {
            // Each LookAt value gets a fixed facing angle in degrees for the description unit.
            switch (LookAt)
            {
                case eAniDirection.SouthEast: angle = 170f; break;
                case eAniDirection.NorthWest: angle = 0f; break;
                case eAniDirection.SouthWest: angle = 220f; break;
                case eAniDirection.NorthEast: angle = 60f; break;
                case eAniDirection.East: angle = 110f; break;
                case eAniDirection.West: angle = 290f; break;
            }
            
            long UID = -1;
            switch (UserNumber)
            {
                case 1: UID = NrTSingleton<CUser>.Instance.UID; break;
                case 2: UID = -2; break;
                case 3: UID = -3; break;
                case 4: UID = -4; break;
            }

            int Level = 1;
            Simulator.BattlePlayer Player = SimBattleStage.battleRoom.GetPlayer(UID);
            if (Player != null)
            {
                Level = Player.GetUnitLevel(UnitKind);
            }

            Simulator.SimMsgCreateQuestDescriptionSoldier CQS = new Simulator.SimMsgCreateQuestDescriptionSoldier
				(SimBattleStage.simulator.curSimFrame + 2, UID, UnitKind, Level, X, Y, angle );
            SimBattleStage.simulator.EnqueSyncMessage(CQS);
        }

        // Example: Count 3 starting at 10, 10 with DropDirection SouthEast and DropDistance 1
        // spawns units at (10,10), (10,9) and (10,8).
        switch (DropDirection)
        {
            case eDropDirection.SouthEast: Y -= DropDistance; break;
            case eDropDirection.NorthWest: Y += DropDistance; break;
            case eDropDirection.SouthWest: X -= DropDistance; break;
            case eDropDirection.NorthEast: X += DropDistance; break;
        }

		_DroppedCount++;
		_PreDropTime  = Time.realtimeSinceStartup;
		// True while more units remain, false once Count units have been spawned.
		return !IsNext();
	}
	
	public override bool IsNext(){		
		if (_DroppedCount >= Count)
			return true ;
		
		return false;
	}
	
	public override string GetComment(){
		return string.Format("{0} 유닛을 {1} 초마다 {2} 마리 X:{3} Y:{4}에서 부터 {5}간격 씩 생성한다."
			, UnitCode, Delay, Count, Point_x, Point_y, DropDistance);	
	}
}
