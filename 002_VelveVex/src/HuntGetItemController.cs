/*
 * Turns a clickable "button" child into a pickup: a click sends a hunt item add request for this
 * object's monster kind and then removes the object through its InstantObject. Start must run
 * first so obj and the click handler are set.
 */
using UnityEngine;
using PROTOCOL;  

public class HuntGetItemController : MonoBehaviour {

    public int monsterGroup;
    public int monsterKind;

    public InstantObject obj;

    // Use this for initialization
    void Start()
    {
        obj = GetComponent<InstantObject>();

        UIButton b = UITool.GetControl<UIButton>(gameObject, "button");
        b.onClick.Add(new EventDelegate(this, "OnClickButton"));
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnClickButton()
    {
        PROTOCOL.GAME.GS_HUNT_ITEM_ADD_REQ req = new PROTOCOL.GAME.GS_HUNT_ITEM_ADD_REQ();
        req.monsterkind = this.monsterKind;
        // Item kind and count are fixed at 300 and 1 for every click.
        req.itemkind = 300;
        req.itemcount = 1;
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_HUNT_ITEM_ADD_REQ, req); 
        NDebug.Log("PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_HUNT_ITEM_ADD_REQ, req);");

        obj.Remove();
    }
}
