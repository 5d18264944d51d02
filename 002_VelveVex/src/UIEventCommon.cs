using UnityEngine;

/// <summary>
/// Buttons shared by many windows: close (and no) closes the window the pressed button belongs to;
/// the update notice sends the player to the store, the closed beta notice to its phone number page.
/// </summary>
public class UIEventCommon : MonoBehaviour
{
	private const string PAGE_CBT_PHONENUMBER = "cbt/phone";

	public void OnClickClose()
	{
		UIForm form = UIButton.current.GetComponentInParent<UIForm>();
		if (null != form)
		{
			form.Close();
		}
	}

	public void OnClickNo()
	{
		OnClickClose();
	}

	/// <summary>
	/// The client is older than the server allows: the store page opens and the game ends, as the
	/// login cannot go on with this client.
	/// </summary>
	public void OnClickUpdate()
	{
		Application.OpenURL("market://details?id=com.example.game");
		Application.Quit();
	}

	public void OnClickPhoneNumber()
	{
		WebNotice notice = new WebNotice();
		notice.OnOpenURL(WebNotice.GetPageURL(PAGE_CBT_PHONENUMBER));
		OnClickClose();
	}
}
