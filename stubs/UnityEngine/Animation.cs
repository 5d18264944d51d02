// Stands in for the Unity engine's animation (UnityEngine.Animation, Animator, AnimationClip):
// keeps what the game sets; nothing moves.
using System;

namespace UnityEngine
{
	public class Animation : Behaviour { }
	public class Animator : Behaviour { }
	public class AnimationClip : Object { }
}
