// Stands in for the Unity engine's animation (UnityEngine.Animation, Animator, AnimationClip):
// keeps what the game sets; the repository holds no clips, so nothing moves and no clip is playing.
using System;

namespace UnityEngine
{
	public class AnimationClip : Object { }

	public class Animation : Behaviour
	{
		// No clip data: a clip asked for does not exist, so it does not play.
		public bool Play() { return false; }
		public bool Play(string animation) { return false; }
		public void CrossFade(string animation) { }
		public bool IsPlaying(string name) { return false; }
	}

	public class Animator : Behaviour
	{
		float m_Speed = 1f;
		string m_StateName;
		int m_StateHash;
		int m_Layer;
		float m_NormalizedTime;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_StateName = stateName;
			m_Layer = layer;
			m_NormalizedTime = normalizedTime;
		}
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_StateName = null;
			m_StateHash = stateNameHash;
			m_Layer = layer;
			m_NormalizedTime = normalizedTime;
		}
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
	}
}
