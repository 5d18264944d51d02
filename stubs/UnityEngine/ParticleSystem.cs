// Stands in for the Unity engine (UnityEngine.ParticleSystem): counts what is emitted; no particles are drawn.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		int m_ParticleCount;

		public int particleCount { get { return m_ParticleCount; } }

		public void Emit(int count)
		{
			if (count > 0) m_ParticleCount += count;
		}
	}
}
