/*
 * Nested holder types for the dialog's bound controls. CurrMapInfo_UI holds the selected-map panel
 * together with the chosen kind and category, MapSelectList describes one map list entry, and
 * UICategoryInfo holds one category tab.
 */
using UnityEngine;

using BaseTable;


using PROTOCOL.GAME;

public partial class PVP_MakeRoomDlg
{
	private class CurrMapInfo_UI
	{
		public int Curr_Select_MapKind;

		public GameDef.E_PVP_MAPTYPE Curr_State;

		public UISprite Sprite_Minimap;

		public UILabel Label_MapName;

		public UILabel Label_MapSizeNum;

		public UILabel Label_RoomName;

		public UILabel Label_RoomPassword;

		public CustomUIInput Input_PW;

		public UIButtonEx Btn_ChangeRoomName;

		public UIButtonEx Btn_ChangeRoomPassword;

		public Transform Trans_MapToolTip;

		public UIButtonEx Btn_MapToolTip;

		public UIButtonEx Btn_Close_MapToolTip;

		public UILabel Label_MapTitle;

		public UILabel Label_Condition;

		public UILabel Label_Condition_Detail;

		public UILabel Label_Explain;

		public UILabel Label_Explain_Detail;

		public UILabel[] Label_Achieve;
	}

	public class MapSelectList
	{
		public int OpenTutorialKind;

		public int CloseTutorialKind;

		public int MapKind;

		public Transform Trans_Root;

		public Transform Trans_Achieve;

		public Transform[] Trans_Achieve_Star;

		public Transform Trans_NewMap;

		public UISprite Sprite_Map;

		public UILabel Label_Name;

		public UIButtonEx Btn_MapSelectList;

		public UIToggle Toggle_MapSelectList;

		/// <summary>
		/// optionCanBeNone is raised for a moment so the toggle can be switched off even when it is
		/// the checked member of its group. instantTween skips the animation, and the flag is
		/// restored afterwards.
		/// </summary>
		public void Init_Toggle()
		{
			this.Toggle_MapSelectList.optionCanBeNone = true;
			this.Toggle_MapSelectList.value = false;
			this.Toggle_MapSelectList.instantTween = true;
			this.Toggle_MapSelectList.optionCanBeNone = false;
		}
	}

	private class UICategoryInfo
	{
		public UIToggle Toggle_GuildBattle;

		public UIButtonEx Btn_GuildBattle;

		public UILabel Label_Title;
	}
}
