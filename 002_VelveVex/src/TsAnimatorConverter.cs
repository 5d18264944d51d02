/*
 * A MonoBehaviour that holds a serialized AnimationClip array, created with one empty slot.
 */
using UnityEngine;
using System.Xml.Serialization;

public class TsAnimatorConverter : MonoBehaviour
{
    public AnimationClip[] AnimationClip = new AnimationClip[1];
}
