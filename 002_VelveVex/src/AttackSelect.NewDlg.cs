/*
 * Shows a dialog with a name field and OK/Close buttons. On OK it sends a plunder target search
 * request to the game server, carrying type 1, the current user's UID and the typed name, and then
 * closes without waiting for a reply.
 */
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;

public class AttackSelect_NewDlg : UIForm
{
    enum eButton
    {
        BTN_OK,
        BTN_CLOSE,
        BTN_MAX
    }

    enum eInput
    {
        IN_NAME,
        IN_MAX
    }

    /// <summary>
    /// Array sizes come from the _MAX members, and each control is addressed by its enum value.
    /// </summary>
    private UIButton[] Button = new UIButton[(int)eButton.BTN_MAX];
    private UIInput[] Input = new UIInput[(int) eInput.IN_MAX];

    #region override function
    public override void BindUIControls()
    {        
        //Button
        UIForm.BindControl(this.UIObject.transform, ref Button[(int)eButton.BTN_OK], "OKButton");
        UIForm.BindControl(this.UIObject.transform, ref Button[(int)eButton.BTN_CLOSE], "CloseButton");
        UIForm.BindControl(this.UIObject.transform, ref Input[(int)eInput.IN_NAME], "InputName");
    }

    public override void BindUIEvents()
    {
        // Button[0] and Button[1] are BTN_OK and BTN_CLOSE, following the enum order used when
        // binding.
        UIForm.BindEvent(Button[0], new EventDelegate.Callback(this.OnClickOK));
        UIForm.BindEvent(Button[1], new EventDelegate.Callback(this.Close));
    }

    public override void Init()
    {
        
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }
    #endregion

    void OnClickOK()
    {
        PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_REQ _Target = new PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_REQ();

        _Target.Type = 1;
        _Target.UID = NrTSingleton<CUser>.Instance.UID;

        // Copies the input text into the request's ID field through TKString.StringChar.
        TKString.StringChar(Input[(int)eInput.IN_NAME].value, ref _Target.ID);

        PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ, _Target);

        Close();
    }
}
