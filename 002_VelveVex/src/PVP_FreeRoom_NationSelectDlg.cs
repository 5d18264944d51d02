/*
 * Shows the player's generals in three grid rows and sends the picked general's kind to the server
 * for one user slot in a PvP room. Init loads the row settings and fills the rows; Open refills
 * them each time. Each row entry is shown only if its button carries a kind and the player's
 * territory has that general. The slot must be set through EnableFromUserIndex before a selection,
 * since OnClick_SelBtn sends it with the change request.
 */
using System;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class PVP_FreeRoom_NationSelectDlg : UIForm
{
	/// <summary>
	/// Stays -1 until EnableFromUserIndex stores a slot; cast to byte when sent, -1 becomes 255.
	/// </summary>
	int									UserSlotPos = -1;


	public class									cNation_Btns
	{
		public Transform					_trans;
		public UIButtonEx					Btn_Gogurye;
		public UIButtonEx					Btn_Bakje;
		public UIButtonEx					Btn_Shinra;
		public cNation_Btns()
		{

		}
	}

	public override void BindUIControls()
	{

	}

	public override void BindUIEvents()
	{

	}

	public override void Init()
	{
		// Loads the settings for the three rows with OnClick_SelBtn as the click handler name,
		// before the first fill.
		NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_FreeRoom_NationSelect2", "Grid_Row1", "OnClick_SelBtn", true);
		NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_FreeRoom_NationSelect2", "Grid_Row2", "OnClick_SelBtn", true);
		NrTSingleton<PrefabControlSettings>.Instance.Load("PVP_FreeRoom_NationSelect2", "Grid_Row3", "OnClick_SelBtn", true);

		UpdateGeneralList();
	}

	public override void Open()
	{
		base.Open();
		UpdateGeneralList();
	}

	public override void SetControl()
	{
		Transform _UIRoot = UIObject.transform;

		Transform _Win = NkUtil.GetChildNoRecursive(_UIRoot, "Btn");

		UIButtonEx Btn_close = null;
		BindControl(_Win, ref Btn_close, "Btn");

		BindEvent(Btn_close, new EventDelegate.Callback(Close));
	}

	public override void Update()
	{
		if (UIObject.activeInHierarchy == false) return;
	}

	public void UpdateGeneralList()
	{
		UpdateGeneralList("Grid_Row1");
		UpdateGeneralList("Grid_Row2");
		UpdateGeneralList("Grid_Row3");
	}

	public void UpdateGeneralList(string str)
	{
		// Every child of the row starts visible and is hidden if its button has no data or its
		// general is not owned.
		Transform _PVP_FreeRoom_SelectNationSelectTrans = NkUtil.GetChildNoRecursive(UIObject.transform, "PVP_FreeRoom_GeneralSelect");

		Transform Grid_Row_Trans = NkUtil.GetChildNoRecursive(_PVP_FreeRoom_SelectNationSelectTrans, str);
		for (int i = 0; i < Grid_Row_Trans.childCount; ++i)
		{
			Transform General_Trans = Grid_Row_Trans.GetChild(i);
			General_Trans.gameObject.SetActive(true);

			UIButtonEx General_Btn = General_Trans.GetComponent<UIButtonEx>();

			if (General_Btn.data == null)
			{
				General_Trans.gameObject.SetActive(false);
				continue;
			}

			// The click handler is bound before the ownership check, so hidden buttons are also
			// bound.
			BindEvent(General_Btn, new EventDelegate.Callback(OnClick_SelBtn));

			int kind = (int)General_Btn.data;

			if (NrTSingleton<CTerritory>.Instance.existGeneral(kind) == false)
			{
				General_Trans.gameObject.SetActive(false);
				continue;
			}

			BaseTable.NrUnitInfo UnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.BATTLECODE);

			UILabel Label_General_Name = null;
			BindControl(General_Trans, ref Label_General_Name, "Label_name");
			Label_General_Name.text = UnitInfo.Name;

			UISprite Sprite_Pot = null;
			BindControl(General_Trans, ref Sprite_Pot, "Sprite_pot");
			// The portrait sprite name is built from the unit code, e.g. code X gives
			// "Pot_X_attackMain".
			Sprite_Pot.spriteName = string.Format("Pot_{0}_attackMain", UnitInfo.Code);
		}

		// Repositioning closes the gaps left by the hidden children.
		Grid_Row_Trans.gameObject.GetComponent<UIGrid>().Reposition();
	}

	public override void Close()
	{
		base.Close();
	}

	public void EnableFromUserIndex(int Index)
	{
		// Indexes of 5 or more are ignored and the previous slot is kept; lower values, negatives
		// included, are stored.
		if(Index >= 5)
			return;

		SetUserSlotPos(Index);
	}

	private void SetUserSlotPos(int slotpos)
	{
		UserSlotPos = slotpos;
	}

	public void OnClick_SelBtn()
	{
		// UIButton.current is the button whose click is being handled; its data holds the general
		// kind set for this row entry.
		int kind = (int)((UIButtonEx)UIButton.current).data;
		SendPacket_TypeChange(1, kind);

		Close();
	}

	private void SendPacket_TypeChange(int changetype, int selectindex)
	{
		GS_PVP_TYPE_CHANGE_REQ pkg = new GS_PVP_TYPE_CHANGE_REQ();
		pkg.i32RoomChangeType = changetype;
		// Change type 1 is sent with the stored slot and the picked kind.
		pkg.bySlotPos = (byte)UserSlotPos;
		pkg.i32SelectIndex = selectindex;

		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_TYPE_CHANGE_REQ, pkg);
	}
}
