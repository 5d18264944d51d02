/*
 * Inspector settings for an obstacle: a SizeX by SizeY footprint, a MAPCELLATB option and a NoMove
 * flag defaulting to true.
 */
using UnityEngine;

    public class ObstacleSetting : MonoBehaviour {
        [SerializeField]
        public int SizeX;
        [SerializeField]
        public int SizeY;

        [SerializeField]
        public MAPCELLATB Option;
        [SerializeField]
        public bool NoMove = true;
}
