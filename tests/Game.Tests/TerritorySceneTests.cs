using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Xunit;

[Collection("Game")]
public class TerritorySceneTests
{
	[Fact]
	public void AHuntGroupThatArrivesWhileThePlayerIsInTheTerritoryRoamsIt()
	{
		using GameHarness.GameServer server = TerritoryJobsTests.EnterTerritory(new BUILD_INFO { i32BuildKind = 58, i64IDX = 104, i16Cell_X = 20, i16Cell_Y = 24, i32Level = 1 });
		Assert.Null(UnityEngine.Object.FindObjectOfType<HuntUnitController>());

		// The territory is the scene the hunt's code calls the main one: a pig sent now is drawn at once.
		GS_HUNT_GROUP_INFO_NFY group = new GS_HUNT_GROUP_INFO_NFY { GROUP_IDX = 9, GROUP_KIND = 6003 };
		group.MONSTER_KIND[0] = 6003;
		group.MONSTER_LEVEL[0] = 1;
		group.MONSTER_NUM[0] = 1;
		server.Reply(() => UnityEngine.Object.FindObjectOfType<HuntUnitController>() != null, GameHarness.Packet(ePACKET_ID.GS_HUNT_GROUP_INFO_NFY, group));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<HuntUnitController>());
	}
}
