using UnityEngine;

namespace Simulator
{
	/// <summary>
	/// An effect the custom map shows from the start for the player playerNum: the prefab, where,
	/// how big, for how long and until when.
	/// </summary>
	public class UsemapEffect
	{
		public int playerNum;
		public string prefName = string.Empty;
		public Vector3d pos;
		public float scale = 1f;
		public float time;
		public float endtime;
	}
}
