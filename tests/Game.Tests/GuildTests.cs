using UnityEngine;
using Xunit;

[Collection("Game")]
public class GuildTests
{
	private static void MakeUIRoot()
	{
		GameObject root = GameObject.Find("UI Root (2D)") ?? new GameObject("UI Root (2D)");
		Transform cam = root.transform.Find("Cam05_NGUI");
		if (cam == null)
		{
			cam = new GameObject("Cam05_NGUI").transform;
			cam.parent = root.transform;
			new GameObject("Anchor").transform.parent = cam;
		}
	}

	[Fact]
	public void GuildSearchHandsTheTypedNameOnAndCloses()
	{
		MakeUIRoot();

		// As the guild dialog's search button opens it.
		GuildSearchDlg dlg = UIFormManager.Instance.OpenUIForm<GuildSearchDlg>("GuildSearch_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		string searched = null;
		dlg.set_guild_search_delegate(name => searched = name);

		UIInput input = dlg.transform.Find("Input_SearchGuildName").GetComponent<UIInput>();
		Assert.Equal(string.Empty, input.value);
		input.value = "Eagles";

		dlg.transform.Find("Button_Search").gameObject.SendMessage("OnClick");

		Assert.Equal("Eagles", searched);
		Assert.False(dlg.Visible);
	}
}
