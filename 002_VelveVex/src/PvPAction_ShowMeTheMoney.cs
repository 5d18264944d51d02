/*
 * Gives gold to one player through the simulator. Init maps UserNumber to a player id (1 to the
 * local UID, 2 to 4 to -2 to -4, anything else to 1) and queues a SimMsgShowMeTheMoney with Gold,
 * scheduled two simulation frames ahead. The id is a long here, so the UID is used without the int
 * cast that the HP actions apply.
 */
using Simulator;

public class PvPAction_ShowMeTheMoney : EventTriggerSystem.Action
{
    public int Gold = 0;
    public int UserNumber = 0;

    public override void OnActive()
    {
    }

    public override void Init()
    {
        long target_id = 1;
        switch (UserNumber)
        {
            case 1: target_id = NrTSingleton<CUser>.Instance.UID; break;
            case 2: target_id = -2; break;
            case 3: target_id = -3; break;
            case 4: target_id = -4; break;
        }
        SimMsgShowMeTheMoney msg 
            = new SimMsgShowMeTheMoney(SimBattleStage.simulator.curSimFrame + 2, target_id, Gold);

        SimBattleStage.simulator.EnqueSyncMessage(msg);
    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("{0}유저에게 {1}의 돈을 지급한다", UserNumber, Gold);
    }
}
