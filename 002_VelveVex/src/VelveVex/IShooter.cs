using System;
using UnityEngine;

namespace VelveVex
{
    /// <summary>
    /// What PathHandler drives: a flight from Departure to Destination over Duration, started by
    /// Fire, reporting each step to OnUpdate and the landing to OnFinish.
    /// </summary>
    public interface IShooter
    {
        event Action OnFinish;
        event Action<float> OnUpdate;

        Vector3 Departure { get; set; }
        Vector3 Destination { get; set; }
        float Duration { get; set; }

        void Fire();
    }
}
