namespace NavMeshPlus.Plugin
{
	using UnityEngine;

	/// <summary>
	/// Blocks the grid cells under its object while it is enabled: a square of sizeX by sizeZ cells
	/// centred on the object carries its obstacle id and team, so agents path around it, and an
	/// agent stopped by it is told which obstacle blocked it.
	/// </summary>
	public class NavGridObstacle : MonoBehaviour
	{
		public int obstacleID = -1;

		public int teamID = -1;

		public int sizeX = 1;

		public int sizeZ = 1;

		// Cell weight while blocked; 255 makes the cell impassable (GridCell.isNavigableWeight).
		public byte weight = 255;

		private bool carved;

		private Vector3 carvedPos;

		private void OnEnable()
		{
			Carve(true);
		}

		private void OnDisable()
		{
			Carve(false);
		}

		/// <summary>
		/// Moves the blocked square to where the object now stands.
		/// </summary>
		public void Refresh()
		{
			Carve(false);
			Carve(true);
		}

		private void Carve(bool onOff)
		{
			GridCells context = NavGridMain.GetContext();
			if (context == null || carved == onOff)
			{
				return;
			}
			if (onOff)
			{
				carvedPos = transform.position;
			}
			float cell = context.cellSize;
			float x0 = carvedPos.x - (sizeX - 1) * cell * 0.5f;
			float z0 = carvedPos.z - (sizeZ - 1) * cell * 0.5f;
			for (int i = 0; i < sizeX; i++)
			{
				for (int j = 0; j < sizeZ; j++)
				{
					NavGridMain.GetService().EnableObstacle(x0 + i * cell, z0 + j * cell, onOff, obstacleID, teamID, onOff ? weight : (byte)1);
				}
			}
			carved = onOff;
		}
	}
}
