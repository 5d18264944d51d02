// Stands in for the Unity engine (UnityEngine.ParticleSystem): nothing is drawn, so emitted particles go nowhere.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public void Emit(int count) { }
	}
}
