// Stand-in for NGUI's UIDrawCall: only its clipping kinds, which panels use.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		TextureMask,
		SoftClip,
		ConstrainButDontClip
	}
}
