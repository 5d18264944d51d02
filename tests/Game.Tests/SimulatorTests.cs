using System.Linq;
using NavMeshPlus.Plugin;
using Xunit;

public class SimulatorTests
{
	[Fact]
	public void LineOfCellsWalksTheMajorAxisAndEndsOnTheEndCell()
	{
		var cells = DDALine.Rasterize(new Point(0, 0), new Point(4, 2)).ToList();
		Assert.Equal(new[] { new Point(1, 1), new Point(2, 1), new Point(3, 2), new Point(4, 2) }, cells);
		Assert.Empty(DDALine.Rasterize(new Point(3, 3), new Point(3, 3)));
	}
}
