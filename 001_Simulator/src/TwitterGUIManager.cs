/*
 * Prime31 GUI behaviour that adds nothing to its base class.
 */
using UnityEngine;
using Prime31;


public class TwitterGUIManager : MonoBehaviourGUI
{}
