// Stands in for the Unity engine's audio (UnityEngine.AudioSource, AudioClip, AudioListener): sounds play silently.
using System;

namespace UnityEngine
{
	public class AudioClip : Object { }
	public class AudioSource : Behaviour { }
	public class AudioListener : Behaviour { }
}
