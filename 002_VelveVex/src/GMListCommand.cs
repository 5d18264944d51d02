/*
 * Parses a space-separated GM command and acts on its first word. Depending on that word it sends
 * a GS_GM_COMMAND_NFY packet, opens a debug form, resets a saved quality preference or overwrites
 * the user's general table slots. GMCommand returns early unless HashLogWrite is set, then echoes
 * the command before dispatching. Unknown first words are ignored.
 */
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public static class GMListCommand
{
	public const	string	CommandHelpText	= "rt n 10: RouletteTicket Normal 10 \n" +
												"rt p 10: RouletteTicket Premium 10 \n" +
												"rr : RouletteReset \n" +
												"rr -86400 : RouletteReset LastCheckTime (-86400:1day ago) \n" +
												"rr all : RouletteReset All user \n" +										
												"qua : QualitySetting Reset \n" +
												"gt 0 0 0 0 0 0 : set generalTable \n";
	public static void GMCommand(string msg)
	{
		if (false == NrTSingleton<CUser>.Instance.HashLogWrite)
		{
			return;
		}
	
		GlobalFunc.SetSystemMessage( string.Format("GM Command [{0}]",msg), GameDef.eSYSTEM_MESSAGE_TYPE.UP, 4000);
		
		// Lowercasing first makes matching case-insensitive, e.g. "RT N 10" becomes
		// ["rt","n","10"]. Splitting on a single space means double spaces produce empty entries.
		msg = msg.ToLower();
		string[] pars = msg.Split(' ');
		
		if (pars[0] == "rt")
		{
			GM_Ticket(pars);
		}
		else if( pars[0] == "rr")
		{
			GM_RouletteReset(pars);
		}
		else if( pars[0] == "dbg" )
		{
			GM_DbgLog();
		}
		else if (pars[0] == "qua")
		{
			GM_QualityReset();
		}
		else if (pars[0] == "gt")
		{
			GM_GeneralTableSetting(pars);
		}
	}
	
	public static void GM_Ticket(string[] pars)
	{
		if (pars.Length > 2)
		{
			// type stays 0 when the second word is neither n nor p, so any other letter is sent as
			// a normal ticket. int.Parse throws on a non-numeric count.
			int type=0;
			int value1 = 0;
			
			value1 = int.Parse(pars[2]);
			
			if (pars[1] == "n")
			{
				type = 0;
			}
			else if (pars[1] == "p")
			{
				type = 1;
			}
			
			GS_GM_COMMAND_NFY data = new GS_GM_COMMAND_NFY();
			data.type = type;
			data.value1 = value1;
			PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_GM_COMMAND_NFY, data);
		}
		else
		{
			GlobalFunc.SetSystemMessage("GM_Ticket Command Error", GameDef.eSYSTEM_MESSAGE_TYPE.UP, 4000);
		}
	}
	
	public static void GM_RouletteReset(string[] pars)
	{
		// Type codes depend on the argument: none sends 2, "all" sends 4, and a number sends 3
		// with that value, e.g. "rr -86400" sends type 3 with value1 -86400.
		if (pars.Length > 1)
		{
			if (pars[1] == "all")
			{
				GS_GM_COMMAND_NFY data = new GS_GM_COMMAND_NFY();
				data.type = 4;
				PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_GM_COMMAND_NFY, data);
			}
			else
			{
				if (pars[1] != string.Empty)
				{
					int value1 = int.Parse(pars[1]);
					
					GS_GM_COMMAND_NFY data = new GS_GM_COMMAND_NFY();
					data.type = 3;
					data.value1 = value1;
					PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_GM_COMMAND_NFY, data);
				}
			}
		}
		else
		{
			GS_GM_COMMAND_NFY data = new GS_GM_COMMAND_NFY();
			data.type = 2;
			PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_GM_COMMAND_NFY, data);
		}
	}
	
	public static void GM_DbgLog()
	{
		UIFormManager.Instance.OpenUIForm<GmDebugDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
		UIFormManager.Instance.CloseUIForm<GMListDlg>(string.Empty);
	}
	
	public static void GM_QualityReset()
	{
		PlayerPrefs.SetInt("QualitySetting", -1);
	}
	
	
	public static void GM_GeneralTableSetting(string[] pars)
	{
		// Needs six numbers after gt, which fill slots 1 to 6 and leave index 0 untouched before
		// the table is sent. With fewer arguments nothing happens.
		if (pars.Length > 6)
		{
			NrTSingleton<CUser>.Instance.UserGeneralTableSlot[1] = int.Parse(pars[1]);
			NrTSingleton<CUser>.Instance.UserGeneralTableSlot[2] = int.Parse(pars[2]);
			NrTSingleton<CUser>.Instance.UserGeneralTableSlot[3] = int.Parse(pars[3]);
			NrTSingleton<CUser>.Instance.UserGeneralTableSlot[4] = int.Parse(pars[4]);
			NrTSingleton<CUser>.Instance.UserGeneralTableSlot[5] = int.Parse(pars[5]);
			NrTSingleton<CUser>.Instance.UserGeneralTableSlot[6] = int.Parse(pars[6]);
			
			NrTSingleton<GeneralInfoUtil>.Instance.SendGeneralTableSet();
		}
	}
}
