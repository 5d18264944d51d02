// Stands in for the Unity engine (UnityEngine.ParticleSystem): keeps its settings; no particles are drawn.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component { }
}
