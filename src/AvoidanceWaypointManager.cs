/*
 * Links a list of waypoints to each other and answers nearest-waypoint queries for enemies
 * steering around obstacles. Start publishes the static Instance and stores, for each waypoint,
 * its own index, its neighbours' indices and vectors to them. Enemy movement then reads those
 * indices back through Waypoints.
 */
namespace UntitledTankGame
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class AvoidanceWaypointManager : MonoBehaviour
    {
        public static AvoidanceWaypointManager Instance = null;
        public List<AvoidanceWaypoint> Waypoints = new List<AvoidanceWaypoint>();

        public void Start()
        {
            AvoidanceWaypointManager.Instance = this;

            for (int i = 0; i < this.Waypoints.Count; i++)
            {
                var waypoint = this.Waypoints[i];
                waypoint.ThisWaypoint = i;
                // PrevWaypoint and NextWaypoint are indices into Waypoints, so the list order
                // defines which waypoints are neighbours.
                waypoint.PrevWaypoint = MathUtils.ModCircular(i - 1, this.Waypoints.Count);
                waypoint.NextWaypoint = MathUtils.ModCircular(i + 1, this.Waypoints.Count);
                waypoint.ToPrevWaypoint = this.Waypoints[waypoint.PrevWaypoint].transform.position -
                                          waypoint.transform.position;
                waypoint.ToNextWaypoint = this.Waypoints[waypoint.NextWaypoint].transform.position -
                                          waypoint.transform.position;
            }
        }

        /// <summary>
        /// Linear scan by straight-line distance. An empty list returns null, and because the test
        /// is strict, ties keep the first-listed waypoint.
        /// </summary>
        public AvoidanceWaypoint NearestWaypoint(Vector3 pos)
        {
            float nearestDist = float.MaxValue;
            AvoidanceWaypoint nearest = null;

            foreach (var waypoint in this.Waypoints)
            {
                var dist = Vector3.Distance(waypoint.transform.position, pos);
                if (dist < nearestDist)
                {
                    nearestDist = dist;
                    nearest = waypoint;
                }
            }

            return nearest;
        }
    }
}
