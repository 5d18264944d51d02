// Stand-in for 2D Toolkit's tk2dSprite: a sprite on an object; nothing is drawn.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
}
