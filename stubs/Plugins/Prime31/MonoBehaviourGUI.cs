// Stand-in for Prime31's MonoBehaviourGUI: the base of the plugins' demo screens, a plain
// MonoBehaviour here (no immediate-mode GUI is drawn).
using UnityEngine;

namespace Prime31
{
	public class MonoBehaviourGUI : MonoBehaviour
	{
	}
}
