/*
 * Handles the ranking screen buttons. Opening the ranking form also closes the Menu panel, and the
 * close buttons close their own panel. Visiting closes the ranking form, then sends a territory
 * visit request for the user ID held in the button.
 */
using UnityEngine;
using ValtaNix;

public class UIEventRanking : MonoBehaviour 
{


	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	private void OnClickVisit(GameObject sender)
	{
		UIFormManager.Instance.CloseUIForm<RankingDlg>(string.Empty);
		UIButtonEx button = sender.GetComponent<UIButtonEx>();

		PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ req	= new PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ();
		// button.data must hold a boxed long, because the unboxing cast throws for any other type.
		req.visitUserID = (long)button.data;

		PROTOCOL.SendPacket s = PROTOCOL.SendPacket.GetInstance();
		s.SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_REQ, req);
	}

	private void OnClickClose(GameObject sender)
	{
		UITool.ClosePanel(sender);
	}

	private void OnClickInfoClose(GameObject sender)
	{
		UITool.ClosePanel(sender);
	}

	public void OnClickUIOpen()
	{
		UIFormManager.Instance.OpenUIForm<RankingDlg>("Ranking_New_New",TsLoadRequest.LoadType.None,"UI Root (2D)");
		UITool.ClosePanel("Menu");
	}
}
