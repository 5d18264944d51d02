// Stand-in for NGUI's UIAnchor: keeps its object at a side or corner of the screen or of a
// widget. There is no screen layout here, so enabling it places nothing.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
