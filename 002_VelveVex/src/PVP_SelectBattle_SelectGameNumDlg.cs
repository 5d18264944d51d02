/*
 * Offers a choice of match size through four buttons found by name in the prefab. CloseButton
 * closes the form, and Button_1, Button_2 and Button_3 are wired to the one-versus-one,
 * two-versus-two and random handlers. The fields must be bound before BindUIEvents attaches to
 * them.
 */
using UnityEngine;
using ValtaNix;

public class PVP_SelectBattle_SelectGameNumDlg : UIForm
{
	UIButtonEx Btn_Close;
	UIButtonEx Btn_1vs1;
	UIButtonEx Btn_2vs2;
	UIButtonEx Btn_Random;

	public override void BindUIControls()
	{
		BindControl(UIObject.transform, ref Btn_Close, "CloseButton");
		BindControl(UIObject.transform, ref Btn_1vs1, "Button_1");
		BindControl(UIObject.transform, ref Btn_2vs2, "Button_2");
		BindControl(UIObject.transform, ref Btn_Random, "Button_3");
	}

	public override void BindUIEvents()
	{
		BindEvent(Btn_Close, OnClickClose);
		BindEvent(Btn_1vs1, OnClick1vs1);
		BindEvent(Btn_2vs2, OnClick2vs2);
		BindEvent(Btn_Random, OnClickRandom);
	}

	public override void Init()
	{

	}

	void OnClickClose()
	{
		Close();
	}

	void OnClick1vs1()
	{

	}

	void OnClick2vs2()
	{

	}

	void OnClickRandom()
	{

	}
}
