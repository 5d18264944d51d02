namespace WellRandom
{
	/// <summary>
	/// The battle's random numbers: a WELL512 generator seeded from one int, so that every machine
	/// (clients, server, replays) draws the same sequence from the same seed. Integer ranges include
	/// both ends. The number of draws is kept, as the frame hash reports it.
	/// </summary>
	public class Random
	{
		private uint[] state = new uint[16];
		private uint index;
		private int seedValue;
		private int drawCount;
		private Simulator.Simulator simulator;

		public Random(int seed, Simulator.Simulator sim)
		{
			Seed(seed, sim);
		}

		public void Seed(int seed, Simulator.Simulator sim)
		{
			this.simulator = sim;
			this.seedValue = seed;
			this.drawCount = 0;
			this.index = 0;
			// The state words come from the seed through a fixed 32-bit mixer.
			uint s = (uint)seed;
			for (int i = 0; i < 16; ++i)
			{
				s += 0x9E3779B9u;
				uint z = s;
				z = (z ^ (z >> 16)) * 0x85EBCA6Bu;
				z = (z ^ (z >> 13)) * 0xC2B2AE35u;
				z ^= z >> 16;
				state[i] = z;
			}
		}

		public int GetSeedValue()
		{
			return seedValue;
		}

		/// <summary>How many numbers were drawn since the last Seed.</summary>
		public int GetDrawCount()
		{
			return drawCount;
		}

		private uint NextUInt()
		{
			uint a, b, c, d;
			a = state[index];
			c = state[(index + 13) & 15];
			b = a ^ c ^ (a << 16) ^ (c << 15);
			c = state[(index + 9) & 15];
			c ^= (c >> 11);
			a = state[index] = b ^ c;
			d = a ^ ((a << 5) & 0xDA442D24u);
			index = (index + 15) & 15;
			a = state[index];
			state[index] = a ^ b ^ d ^ (a << 2) ^ (b << 18) ^ (c << 28);
			++drawCount;
			return state[index];
		}

		/// <summary>A number in [0, 1).</summary>
		private double NextDouble()
		{
			return NextUInt() / 4294967296.0;
		}

		/// <summary>An int from min to max, both included; max below min gives min.</summary>
		public int Range(int min, int max)
		{
			int ret = min;
			if (max > min)
			{
				ulong span = (ulong)((long)max - (long)min + 1);
				ret = (int)((long)min + (long)(NextUInt() % span));
			}
			Log(ret);
			return ret;
		}

		/// <summary>A double in [min, max).</summary>
		public double Range(double min, double max)
		{
			double ret = min + (max - min) * NextDouble();
			Log(ret);
			return ret;
		}

		public float Range(float min, float max)
		{
			return (float)Range((double)min, (double)max);
		}

		private void Log(object value)
		{
			if (simulator == null || !simulator.FrameHashLogger.active || simulator.battleRoom == null)
			{
				return;
			}
			simulator.FrameHashLogger.Log(simulator.battleRoom.SimFrame, simulator.battleRoom.ElapsedTime,
				string.Format("[Random {0}: {1}]", drawCount, value));
		}
	}
}
