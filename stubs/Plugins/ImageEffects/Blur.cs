// Stand-in for the Standard Assets image effect Blur: a camera component; nothing is drawn.
using UnityEngine;

public class Blur : MonoBehaviour
{
}
