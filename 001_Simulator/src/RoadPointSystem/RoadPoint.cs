/*
 * Serializable road graph node that stores its position as three floats and its graph links by
 * index and weight. It also holds runtime-only fields for resolved neighbours and scores, which
 * are excluded from both Unity and fastJSON serialization.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using fastJSON;

namespace RoadPointSystem {
    [System.Serializable]
    public class RoadPoint {
        public RoadPoint() {}

        public RoadPoint(int _bitFlag, Vector3d _position) {
            bitFlag = _bitFlag;
            position = _position;
        }
        [SerializeField] public float posX;
        [SerializeField] public float posY;
        [SerializeField] public float posZ;
        [fastJSON.JsonIgnore] public UnityEngine.Vector3 unityPosition {
            get { return new UnityEngine.Vector3(posX, posY, posZ); }
            set { posX = value.x; posY = value.y; posZ = value.z; }
        }
        /// <summary>
        /// Shares posX/Y/Z with unityPosition, so setting a Vector3d drops it to float precision;
        /// unlike unityPosition, it is not marked JsonIgnore.
        /// </summary>
        public UnityEngine.Vector3d position {
            get { return new UnityEngine.Vector3d(posX, posY, posZ); }
            set { posX = (float)value.x; posY = (float)value.y; posZ = (float)value.z; }
        }

        [SerializeField] public int bitFlag;
        [SerializeField] public int nodeIndex;

        // 경로를 찾기 위한 연결 경로 인덱스
        [SerializeField] public List<int> linkIndex = new List<int>();
        [SerializeField] public List<float> linkWeight = new List<float>();

        /// <summary>
        /// Neither field is saved: powerScore is null until assigned, and linkNode begins as an
        /// empty list.
        /// </summary>
        [System.NonSerialized][fastJSON.JsonIgnore] public int[] powerScore;
        [System.NonSerialized][fastJSON.JsonIgnore] public List<RoadPoint> linkNode = new List<RoadPoint>();
    }
}
