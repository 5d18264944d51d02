using UnityEngine;
using NavMeshPlus.Plugin;

/// <summary>
/// The scene object ("@NavGridPathFind") that holds the navigation grid of the loaded map: when
/// it wakes, its grid becomes the current context of NavGridMain's service, the grid the battle
/// room's LoadMap and the scene's NavGridAgents walk on.
/// </summary>
public class NavGridPathFinder : MonoBehaviour
{
	public GridCells gridCells;

	public int expectedSearchDepth = 16;

	private void Awake()
	{
		if (gridCells == null || !gridCells.loadStartup)
			return;

		NavGridMain.AddContext(gameObject.name, gridCells, expectedSearchDepth);
	}
}
