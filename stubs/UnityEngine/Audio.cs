// Stands in for the Unity engine's audio (UnityEngine.AudioSource, AudioClip, AudioListener): sounds play silently.
// The repository holds no sound data, so a clip lasts no time: only a looping source keeps playing until stopped.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Every clip lasts 0 seconds in this stub, unlike Unity, where a clip's length is its
		/// duration, so a non-looping source reports not playing right after Play.
		/// </summary>
		internal float Length { get { return 0f; } }
	}

	public class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		bool m_Loop;
		bool m_Mute;
		float m_Volume = 1f;
		float m_Pitch = 1f;
		float m_MinDistance = 1f;
		float m_MaxDistance = 500f;
		int m_Priority = 128;
		bool m_Playing;
		float m_StartTime;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public float minDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }
		public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }
		public int priority { get { return m_Priority; } set { m_Priority = value; } }

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || (object)m_Clip == null) return false;
				return m_Loop || Time.time < m_StartTime + m_Clip.Length;
			}
		}

		public void Play()
		{
			m_Playing = (object)m_Clip != null && isActiveAndLive;
			m_StartTime = Time.time;
		}

		public void Stop() { m_Playing = false; }

		bool isActiveAndLive { get { return m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy; } }
	}

	public class AudioListener : Behaviour { }
}
