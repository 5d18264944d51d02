/*
 * Prime31 GUI behaviour that only exposes a cube object for assignment in the scene.
 */
using UnityEngine;
using Prime31;


public class FacebookGUIManager : MonoBehaviourGUI
{
	public GameObject cube;
}
