using System.IO;
using UnityEngine;
using ValtaNix;
using Xunit;

public class DialogTests
{
	/// <summary>
	/// The scene's interface root, as the manager finds it: "UI Root (2D)/Cam05_NGUI/Anchor".
	/// </summary>
	private static Transform MakeUIRoot()
	{
		GameObject root = GameObject.Find("UI Root (2D)") ?? new GameObject("UI Root (2D)");
		Transform cam = root.transform.Find("Cam05_NGUI");
		if (cam == null)
		{
			cam = new GameObject("Cam05_NGUI").transform;
			cam.parent = root.transform;
			new GameObject("Anchor").transform.parent = cam;
		}
		return cam.Find("Anchor");
	}

	private static void LoadTexts()
	{
		string dir = Path.Combine(Path.GetTempPath(), "dialogtests_text");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "TextGroupList.txt"), "[TextFiles]\nSystemlogin\tsystemlogin.txt\n");
		File.WriteAllText(Path.Combine(dir, "systemlogin.txt"), "[Table]\n16\tQuit the game?\n18\tYes\n19\tNo\n");
		Assert.True(NTextManager.Instance.LoadFromGroupList(Path.Combine(dir, "TextGroupList.txt"), false, "[TextFiles]"));
	}

	[Fact]
	public void ExitDialogOpensBoundWithItsTextsAndNoClosesIt()
	{
		LoadTexts();
		Transform anchor = MakeUIRoot();

		SpecialPanel_ExitDlg dlg = UIFormManager.Instance.OpenUIForm<SpecialPanel_ExitDlg>(SpecialPanel_ExitDlg.FORM_NAME);

		Assert.NotNull(dlg);
		Assert.Same(anchor, dlg.transform.parent);
		Assert.Same(dlg, UIFormManager.Instance.FindUIForm<SpecialPanel_ExitDlg>(SpecialPanel_ExitDlg.FORM_NAME));
		Assert.True(dlg.Visible);
		Assert.Equal("Quit the game?", dlg.transform.Find("Contents_Type1/Label_Contents").GetComponent<UILabel>().text);
		Assert.Equal("No", dlg.transform.Find("Button_Type2/Button_No/Label_no").GetComponent<UILabel>().text);

		// A tap: the UI kit sends OnClick to the button's object.
		UIButtonEx no = dlg.transform.Find("Button_Type2/Button_No").GetComponent<UIButtonEx>();
		no.gameObject.SendMessage("OnClick");

		Assert.False(dlg.Visible);
		Assert.False(dlg.gameObject.activeSelf);
		Assert.Equal(0, UIFormManager.Instance.GetOpenListCount());
	}
}
