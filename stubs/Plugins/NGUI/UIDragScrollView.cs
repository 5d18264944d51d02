// Stand-in for NGUI's UIDragScrollView: passes drags on its object to a scroll view; nobody drags
// here.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
