/*
 * Pairs an AnimationClip with the GameObject it came from and a clip name. Create fills all three,
 * and showFoldout starts true.
 */
using UnityEngine;

public class TsAnimationClipData
{
    /// <summary>
    /// 어떤 오브젝트에서 가져온 것인지
    /// </summary>
    public GameObject objGame = null;
    public AnimationClip clip = null;

    public string clipName;

    public bool showFoldout = true;

    public static TsAnimationClipData Create(GameObject obj, AnimationClip clip, string nameClip)
    {
        return new TsAnimationClipData()
        {
            objGame = obj,
            clip = clip,
            clipName = nameClip,
        };
    }
}
