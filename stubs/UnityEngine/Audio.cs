// Stands in for the Unity engine's audio (UnityEngine.AudioSource, AudioClip, AudioListener): sounds play silently.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		AudioClip m_Clip;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
	}

	public class AudioListener : Behaviour { }
}
