using UnityEngine;

namespace expedition
{
	/// <summary>
	/// A lift that carries units from src up onto the wall at Dst. The lift unit serves one
	/// rider every delay seconds; waitUnitNum counts the units walking to it.
	/// </summary>
	public class WarpPortal
	{
		public Simulator.BattleUnit unit;
		public long uid;
		public short id;
		public Vector3d Src;
		public Vector3d Dst;
		public double range;
		public double delay;
		public double nextUseTime;
		public int waitUnitNum;

		public WarpPortal(Simulator.BattleUnit unit, long uid, short id, Vector3d src, Vector3d dst, double range, double delay)
		{
			this.unit = unit;
			this.uid = uid;
			this.id = id;
			this.Src = src;
			this.Dst = dst;
			this.range = range;
			this.delay = delay;
		}

		public void SetNextUseTime(double time)
		{
			nextUseTime = time;
		}
	}
}
