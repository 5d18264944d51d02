using Xunit;

public class TerritoryTests
{
	[Fact]
	public void RemoveBlockUndoesTheBlockWithTheKindItWasMadeWith()
	{
		TerritoryMap map = NrTSingleton<TerritoryMap>.Instance;
		map.Initialize();

		// A building blocks its footprint and raises the ring around it; a rice object marks the
		// rice area instead. RemoveBlock is called without the kind and must undo either.
		map.AddBlock(map.GetCell(10, 10), 2, 2, 9);
		map.AddBlock(map.GetCell(40, 40), 1, 1, GameDef.KIND_PVP_RICE);
		Assert.True(map.GetCell(11, 11).Block);
		Assert.Equal(1, map.GetCell(9, 9).BlockCount);
		Assert.Equal(0, map.GetCell(9, 9).RiceAreaCnt);
		Assert.Equal(1, map.GetCell(45, 40).RiceAreaCnt);
		Assert.Equal(0, map.GetCell(39, 39).BlockCount);

		map.RemoveBlock(map.GetCell(10, 10), 2, 2);
		map.RemoveBlock(map.GetCell(40, 40), 1, 1);
		Assert.False(map.GetCell(11, 11).Block);
		Assert.Equal(0, map.GetCell(9, 9).BlockCount);
		Assert.Equal(0, map.GetCell(45, 40).RiceAreaCnt);
		Assert.False(map.GetCell(40, 40).Block);
	}

	[Fact]
	public void RankingBattleAdviceIsShownAtMostOnceAnInterval()
	{
		RankingBattleAdviceManager advice = RankingBattleAdviceManager.Instance;
		advice.SetWantAdvice(true);
		Assert.True(advice.GetWantAdvice());

		Assert.True(advice.CheckAdviceTime(1000f));
		Assert.False(advice.CheckAdviceTime(1000f + RankingBattleAdviceManager.ADVICE_INTERVAL - 1f));
		Assert.True(advice.CheckAdviceTime(1000f + RankingBattleAdviceManager.ADVICE_INTERVAL));

		// While the player starts a ranking battle, no advice is wanted.
		advice.IsStartRankingBattle = true;
		Assert.False(advice.GetWantAdvice());
		advice.IsStartRankingBattle = false;
	}

	[Fact]
	public void UnitSpriteFacesTheNearestOfEightWaysMirroringTheLeftSide()
	{
		UnityEngine.GameObject go = new UnityEngine.GameObject("unit");
		AnimationController ani = go.AddComponent<AnimationController>();

		ani.SetDirection(100f, 0);
		Assert.Equal(2, ani.Direction);
		Assert.True(go.transform.localScale.x > 0f);

		// Toward -x and +z: 315 degrees, the eighth way, drawn as the second one mirrored.
		ani.LookAt(new UnityEngine.Vector3(-1f, 0f, 1f), 0);
		Assert.Equal(7, ani.Direction);
		Assert.True(go.transform.localScale.x < 0f);

		ani.SetDirection(-10f, 0);
		Assert.Equal(0, ani.Direction);
		Assert.True(go.transform.localScale.x > 0f);
	}
}
