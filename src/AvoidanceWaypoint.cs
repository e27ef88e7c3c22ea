/*
 * Marks one point on the enemy avoidance path; AvoidanceWaypointManager fills its index fields,
 * and the editor draws a radius-1 wire sphere here.
 */
namespace UntitledTankGame
{
    using UnityEngine;

    public sealed class AvoidanceWaypoint : MonoBehaviour
    {
        public int ThisWaypoint;

        public int PrevWaypoint;

        public int NextWaypoint;

        /// <summary>
        /// Offset from this waypoint to its neighbour, set once in the manager's Start.
        /// </summary>
        public Vector3 ToPrevWaypoint;

        public Vector3 ToNextWaypoint;

        [ExecuteInEditMode]
        private void OnDrawGizmos()
        {
            if (!Application.isEditor)
            {
                return;
            }

            Gizmos.DrawWireSphere(this.transform.position, 1);
        }
    }
}
