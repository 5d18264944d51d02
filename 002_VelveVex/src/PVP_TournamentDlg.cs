/*
 * Registers the tournament dialog's UI name. Binding is empty, and open and close only defer to
 * UIForm.
 */
using UnityEngine;

public class PVP_TournamentDlg : UIForm
{
	public static string UI_NAME = "PVP_Tournament";

	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void Close()
	{
		base.Close();
	}

	public override void Open()
	{
		base.Open();
	}
}
