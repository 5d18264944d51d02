/*
 * Component exposing a Transform and a Renderer field, both hidden from the Inspector.
 */
using UnityEngine;

public class T4MBillBObjSC : MonoBehaviour
{
    //---------------------------------------------------------------------
    [HideInInspector] public Transform Transf;
    [HideInInspector] public Renderer Render;
}
