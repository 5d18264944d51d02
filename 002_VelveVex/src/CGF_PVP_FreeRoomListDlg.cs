using UnityEngine;

/// <summary>
/// One room of the free battle room list (obj[1] is its PVP_ROOM_INFO): the chief's name, the
/// number of players and a lock when the room has a password. Pressing the row shows the room's
/// details in the list dialog.
/// </summary>
public class CGF_PVP_FreeRoomListDlg : CustomGridFunction
{
	private UIButtonEx Btn_Room;
	private UILabel Label_Name;
	private UILabel Label_UserCount;
	private UISprite Sprite_Lock;

	private PROTOCOL.COMMON.PVP_ROOM_INFO m_RoomInfo;

	protected override void BindControls()
	{
		base.BindControls();
		Btn_Room = gameObject.GetComponent<UIButtonEx>();
		BindControl<UILabel>(transform, ref Label_Name, "Label_Name");
		BindControl<UILabel>(transform, ref Label_UserCount, "Label_UserCount");
		BindControl<UISprite>(transform, ref Sprite_Lock, "Sprite_Lock");
	}

	protected override void BindEvents()
	{
		base.BindEvents();
		BindEvent(Btn_Room, new EventDelegate.Callback(OnClickRoom));
	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);

		m_RoomInfo = (PROTOCOL.COMMON.PVP_ROOM_INFO)obj[1];

		int userCount = 0;
		for (int i = 0; i < m_RoomInfo.PVPUserInfos.Length; ++i)
		{
			if (m_RoomInfo.PVPUserInfos[i] != null && m_RoomInfo.PVPUserInfos[i].UID != 0)
				++userCount;
		}

		if (Label_Name != null)
			Label_Name.text = TKString.NEWString(m_RoomInfo.PVPUserInfos[0].NickName);
		if (Label_UserCount != null)
			Label_UserCount.text = string.Format("{0}/{1}", userCount, m_RoomInfo.i32MaxRoomUser);
		if (Sprite_Lock != null)
			Sprite_Lock.gameObject.SetActive(m_RoomInfo.IsPassword != 0);
	}

	private void OnClickRoom()
	{
		PVP_FreeRoomListDlg dlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2");
		if (dlg == null || m_RoomInfo == null)
			return;

		dlg.Set_CurrRoom_Info(m_RoomInfo);
		dlg.Active_Roomin_Info(true);
	}
}
