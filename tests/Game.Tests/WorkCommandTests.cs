using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using UnityEngine;
using Xunit;
using ID = PROTOCOL.GAME.ID.ePACKET_ID;

[Collection("Game")]
public class WorkCommandTests
{
	const int Bank = 3;

	[Fact]
	public void AMailsBuildCutTakesTimeOffABuildingsLevelUp()
	{
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO { i32BuildKind = Bank, i64IDX = 101, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 });
		Transform hud = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9").UIObject.transform;

		// The bank's panel, its upgrade button and the upgrade dialog's button; the server starts an hour's level-up.
		CTerritoryBuilding bank = (CTerritoryBuilding)TerritoryJobsTests.Territory("GetBuilding", 101L);
		bank.buildingObj.baseGO.SendMessage("OnClick");
		UIFormManager.Instance.GetUIForm<SelectBuildingDlg>().UIObject.transform.Find("DragPanel_SelectBuilding/Grid/Btn_Extend/Sprite_BtnFrame").gameObject.SendMessage("OnClick");
		UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>("BuildingUpgradeInfo3_New").UIObject.transform.Find("03.Info_Upgrade/Button_Amount2").gameObject.SendMessage("OnClick");
		GS_COMMAND_REQ extend = server.Expect(ID.GS_COMMAND_REQ).GetPacket<GS_COMMAND_REQ>();
		server.Reply(() => bank.GetWork() != null,
			GameHarness.Packet(ID.GS_COMMAND_ACK, new GS_COMMAND_ACK { CommandType = extend.CommandType, Kind = Bank, TARGETIDX = 101, WORKIDX = 2, Cell_X = 20, Cell_Y = 24, Rice = 4000, CompleteTime = 3600 }));

		// A build-type mail's cut lists the level-up and asks for it on the bank's work.
		TimeSubtractTests.HalfHourCutFromTheMail(server, hud, 101, 2, () => bank);
	}
}
