/*
 * Sends a quest-complete request for the quest coded in QuestKind. The work happens in the single
 * Execute call, which returns false so the request goes out once.
 */
using UnityEngine;

public class Action_QuestComplete : EventTriggerSystem.Action
{
    // 인덱스 번호.
    // 6자리 001 001 0000 : 시스템 이벤트(패키지종류Kind(3), 그룹종류Kind(3), 퀘스트종류Kind(4))
    public string QuestKind = string.Empty;

    public Action_QuestComplete() : base()
    { 
    }

    public override void Init()
    {
    }

    public override bool Execute()
    {
        // The parsed parts narrow to byte, byte and short, which are the argument types
        // SendComplete is called with.
        byte Package = QuestManager.ParseQuestPackageKind(QuestKind);
        byte Group = QuestManager.ParseQuestGroupKind(QuestKind);
        short quest = QuestManager.ParseQuestKind(QuestKind);

        // 퀘스트 완료.
        NrTSingleton<QuestManager>.Instance.SendComplete(Package, Group, quest);

        return false;
    }
    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("{0} 퀘스트를 완료 시킨다.", QuestKind);
    }
}
