/*
 * Shows a prompt whose text and Go action depend on whether the current scene is TRIBE or PVP.
 * Open picks the message from the PVP text table, and OnClickGo makes the same scene check to call
 * either MovePvP or MoveTerritory. Both send a GS_MOVE_SCENE_POS_NFY packet with a different
 * ScenePos, queue or start the next step, and close the dialog. Every close, including the one
 * after Go, passes through Close, which calls ModeChangeAdviceManager with the PVP move advice
 * flag before the base close.
 */
using UnityEngine;
using Teldetec.Framework.Stage;
using ValtaNix;

public class ModeChangeAdviceDlg : UIForm
{

    UILabel _labelTipInfo;
    UIButton _buttonGo;
    UIButton _buttonClose;

    /// <summary>
    /// Holds the text last chosen by Open. When the scene is neither TRIBE nor PVP, Open leaves it
    /// unchanged, so the label repeats the previous message.
    /// </summary>
    string _strContents = string.Empty;

    public override void BindUIControls()
    {
        // Both parents are looked up only among direct children of the form root; if one is
        // missing, its controls are not bound.
        Transform textTranform = NkUtil.GetChildNoRecursive(UIObject.transform, "Text");
        if (null != textTranform)
        {
            BindControl<UILabel>(textTranform, ref _labelTipInfo, "Label_Tip_Info");
        }

        Transform buttonTranform = NkUtil.GetChildNoRecursive(UIObject.transform, "Button");
        if (null != buttonTranform)
        {
            BindControl<UIButton>(buttonTranform, ref _buttonGo, "GoButton");
            BindControl<UIButton>(buttonTranform, ref _buttonClose, "CloseButton");
        }
    }

    public override void BindUIEvents()
    {
        BindEvent(_buttonGo, OnClickGo);
        BindEvent(_buttonClose, OnClickClose);
    }

    public override void Open()
    {
        base.Open();

        if (Scene.CurScene == Scene.Type.TRIBE)
        {
            _strContents = NTextManager.Instance.GetText("PVP", "674");
        }
        else if (Scene.CurScene == Scene.Type.PVP)
        {
            _strContents = NTextManager.Instance.GetText("PVP", "675");
        }
        _labelTipInfo.text = _strContents;
    }

    void OnClickGo()
    {
        if (Scene.CurScene == Scene.Type.TRIBE)
        {
            MovePvP();
        }
        else if (Scene.CurScene == Scene.Type.PVP)
        {
            MoveTerritory();
        }
    }

    void MovePvP()
    {
        PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY sendPacket = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
        sendPacket.ScenePos = 2;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, sendPacket);

        // The quest to check is read from open-limit entry 10002 and split into package, group and
        // kind. If that quest is not complete it is started; otherwise the lobby stage is
        // reserved.
        string sendStr = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum(10002);
        byte nQuestPackagekind = QuestManager.ParseQuestPackageKind(sendStr);
        byte nQuestGroupkind = QuestManager.ParseQuestGroupKind(sendStr);
        short nQuestKind = QuestManager.ParseQuestKind(sendStr);

        NrTSingleton<MyInfoManager>.Instance.Send_GS_PVP_REINFORCEMENT_GET_REQ();

        if (!NrTSingleton<QuestManager>.Instance.IsComplete((byte)nQuestPackagekind, (byte)nQuestGroupkind, nQuestKind))
        {
            NrTSingleton<QuestManager>.Instance.StratQuest((byte)nQuestPackagekind, (byte)nQuestGroupkind, nQuestKind);
        }
        else
        {
            StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
        }

        this.Close();
    } // MovePvP()

    void MoveTerritory()
    {
        PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY sendPacket = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
        sendPacket.ScenePos = 1;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, sendPacket);

        StageSystem.ReserveMoveStage(new TerritoryStage());

        this.Close();
    } // MoveTerritory()

    void OnClickClose()
    {
        Close();
    }

    public override void Close()
    {

        NrTSingleton<ModeChangeAdviceManager>.Instance.ShowModeChangeAdvice(GameDef.E_USER_ACTION_FLAG.E_USER_ACTION_PVP_MOVE_ADVICE);
        base.Close();
    }
}
