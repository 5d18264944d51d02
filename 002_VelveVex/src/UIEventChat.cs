/*
 * Chat panel callbacks. Opening sets the user's IsChatOpen flag, and closing closes the panel
 * named "Open". The tab toggles read UIToggle.current.value and return when it is off.
 */
using UnityEngine;
using ValtaNix;

public class UIEventChat : MonoBehaviour
{	
    private enum eTabType
    {
        NONE,

        ALLCHAT,
        GUILDCHAT
    }
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	    	
	}

    public void OnClickUIOpen()
    {
        NrTSingleton<CUser>.Instance.IsChatOpen = true;
    }

    private void OnClickUIClose(GameObject sender)
    {
        UITool.ClosePanel("Open");
    }

    public void OnClickChatGuild()
    {
        // UIToggle.current is the toggle firing this change; an unchecked state returns at once.
        bool check = UIToggle.current.value;

        if (false == check)
            return;
    }

    public void OnClickChatAll()
    {
        bool check = UIToggle.current.value;

        if (false == check)
            return;
    }

    public void OnClickToChatAll()
    {
    }

    public void OnClickToChatGuild()
    {
        bool check = UIToggle.current.value;

        if (false == check)
            return;
    }

    public void OnClickChatEnter()
    {
        return;
    }
}
