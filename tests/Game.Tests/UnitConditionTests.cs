using System;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class UnitConditionTests
{
	const int Swordman = 1004;
	const int Archer = 1005;

	[Fact]
	public void HudsUnitConditionButtonPlansSwordmenAndAnArcherAndTheServersAnswerTrainsThemInTheBarrack()
	{
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(
			new BUILD_INFO { i32BuildKind = GameDef.KIND_BARRACK, i64IDX = 103, i16Cell_X = 40, i16Cell_Y = 24, i32Level = 1 },
			new BUILD_INFO { i32BuildKind = GameDef.KIND_CAMP, i64IDX = 108, i16Cell_X = 20, i16Cell_Y = 36, i32Level = 1 });
		// The territory scene's object the window's close button sends to (the repository holds no scenes), made blank.
		new GameObject("UIEventUnitCondition").AddComponent<UIEventUnitCondition>();

		// The HUD's unit condition button: the window lists the archer, none of the camp's 20 places taken.
		UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9").UIObject.transform.Find("03.BottomLeft/Button_UnitCondition").gameObject.SendMessage("OnClick");
		UnitConditionDlg dlg = UIFormManager.Instance.FindUIForm<UnitConditionDlg>("UnitCondition_New3");
		Assert.True(dlg.Visible);
		Transform root = dlg.UIObject.transform;
		Assert.True(root.Find("1_commonUnitGrid/Unit02").gameObject.activeSelf);
		Assert.Equal("0[-]/20[-]", root.Find("Grid_Text/11/Label_unitCategory11_count").GetComponent<UILabel>().text);

		// The auto-make button, two taps of plus on the swordman and one on the archer, and the save:
		// the whole plan goes to the server.
		root.Find("Auto_Make").gameObject.SendMessage("OnClick");
		root.Find("1_commonUnitGrid/Unit01/Unit01").gameObject.SendMessage("OnClick");
		for (int i = 0; i < 2; i++)
			root.Find("Unit_Setting/Unit_Adjust/Btn_Plus").gameObject.SendMessage("OnClick");
		root.Find("1_commonUnitGrid/Unit02/Unit02").gameObject.SendMessage("OnClick");
		root.Find("Unit_Setting/Unit_Adjust/Btn_Plus").gameObject.SendMessage("OnClick");
		Assert.Equal("2[-]", root.Find("1_commonUnitGrid/Unit01/Label_commonSettingCount").GetComponent<UILabel>().text);
		root.Find("Unit_Setting/Make_Save").gameObject.SendMessage("OnClick");
		GS_AUTO_MAKE_UNIT_INFO_SET_REQ plan = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_AUTO_MAKE_UNIT_INFO_SET_REQ).GetPacket<GS_AUTO_MAKE_UNIT_INFO_SET_REQ>();
		Assert.Equal(new[] { Swordman, 2, Archer, 1, 0 }, new[] { plan.unitkind[0], plan.unitnum[0], plan.unitkind[1], plan.unitnum[1], plan.unitkind[2] });

		// The server keeps the plan; the rice (5,000: 100 a swordman, 50 an archer) allows it, so
		// the auto-making starts them in the barrack.
		GS_AUTO_MAKE_UNIT_INFO_SET_ACK kept = new GS_AUTO_MAKE_UNIT_INFO_SET_ACK();
		kept.unitkind[0] = Swordman;
		kept.unitnum[0] = 2;
		kept.unitkind[1] = Archer;
		kept.unitnum[1] = 1;
		server.Reply(1, () => false, GameHarness.Packet(PROTOCOL.GAME.ID.ePACKET_ID.GS_AUTO_MAKE_UNIT_INFO_SET_ACK, kept));
		GS_UNIT_TRAINING_START_REQ start = server.Expect(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_START_REQ).GetPacket<GS_UNIT_TRAINING_START_REQ>();
		Assert.Equal(103, start.buildID);
		Assert.Equal(new[] { Swordman, 2, Archer, 1 }, new[] { start.unitkind[0], start.unitnum[0], start.unitkind[1], start.unitnum[1] });
	}
}
