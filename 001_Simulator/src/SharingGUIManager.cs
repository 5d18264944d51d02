/*
 * Prime31 GUI behaviour that declares no members of its own.
 */
using UnityEngine;
using Prime31;


public class SharingGUIManager : MonoBehaviourGUI
{}
