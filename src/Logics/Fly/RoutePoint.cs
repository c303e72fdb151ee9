/*
 * A position paired with a direction, both as Vector3.
 */
using UnityEngine;

namespace Logics.Fly {
    public struct RoutePoint {
        public Vector3 Position;
        public Vector3 Direction;
    }
}
