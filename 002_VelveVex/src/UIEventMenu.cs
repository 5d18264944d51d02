/*
 * Opens the SubMainDlg form named "Menu" when OnClickUIOpen is called.
 */
using UnityEngine;
using static GameDef;
using BaseTable;
using Simulator;
using PROTOCOL;
using PROTOCOL.GAME;
public class UIEventMenu : MonoBehaviour
{
	void Start()
	{
	}


	void Update()
	{
	}

	public void OnClickUIOpen()
	{

		UIFormManager.Instance.OpenUIForm<SubMainDlg>( "Menu" );
	}
}
