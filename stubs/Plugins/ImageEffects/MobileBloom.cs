// Stand-in for the mobile image effect MobileBloom: a camera component; nothing is drawn.
using UnityEngine;

public class MobileBloom : MonoBehaviour
{
}
