// Stands in for the Unity engine's immediate-mode GUI (UnityEngine.GUI, GUILayout, GUIStyle): nothing is drawn and no button is pressed.
using System;

namespace UnityEngine
{
	public class GUIStyle
	{
	}
}
