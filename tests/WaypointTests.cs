/*
 * Tests for the avoidance waypoints in the game scene. They check how the waypoints link into a
 * closed ring with cached offset vectors, and how a Blergling spawned across the circle from the
 * tank follows that ring.
 */
namespace UntitledTankGame.Tests
{
    using UnityEngine;
    using UntitledTankGame.Example;
    using Xunit;

    public class WaypointTests
    {
        [Fact]
        public void StartJoinsTheWaypointsIntoARing()
        {
            Play.Game();
            var waypoints = AvoidanceWaypointManager.Instance.Waypoints;
            var last = waypoints.Count - 1;
            // The first and last waypoints name each other by index, closing the ring, and each
            // ToPrev and ToNext vector equals the exact position difference to that neighbour.
            Assert.Equal(last, waypoints[0].PrevWaypoint);
            Assert.Equal(0, waypoints[last].NextWaypoint);
            foreach (var waypoint in waypoints)
            {
                var position = waypoint.transform.position;
                Assert.Equal(waypoints[waypoint.PrevWaypoint].transform.position - position, waypoint.ToPrevWaypoint);
                Assert.Equal(waypoints[waypoint.NextWaypoint].transform.position - position, waypoint.ToNextWaypoint);
            }
        }

        [Fact]
        public void BlockedEnemiesWalkTheRingTowardTheTank()
        {
            Play.Load("Game Scene");
            var tank = Play.One<TankController>();
            var angle = 20 * System.Math.PI / 180;
            // Puts the tank 60 units from the centre at 20 degrees, about (56.4, 0, 20.5) from
            // WorldCenter. Spawning at −2 × offset from the tank then lands the enemy on the
            // opposite side at the same distance.
            var offset = new Vector3((float)System.Math.Cos(angle), 0, (float)System.Math.Sin(angle)) * 60;
            tank.transform.position = Scenes.WorldCenter + offset;
            EngineHost.Step();
            var blergling = Play.Spawn(EnemyType.Blergling, offset * -2);
            var ring = AvoidanceWaypointManager.Instance.Waypoints;
            // Waits up to 450 frames for the enemy to come within one unit of waypoint 4.
            for (int frame = 0; frame < 450 && Vector3.Distance(blergling.transform.position, ring[4].transform.position) >= 1; frame++)
            {
                EngineHost.Step();
            }

            var reached = blergling.transform.position;
            Assert.True(Vector3.Distance(reached, ring[4].transform.position) < 1);
            EngineHost.Run(0.2f);
            // 0.2 seconds after reaching waypoint 4, the enemy heads toward waypoint 3, the lower
            // index.
            var heading = (blergling.transform.position - reached).normalized;
            Assert.Equal(1, Vector3.Dot(heading, (ring[3].transform.position - ring[4].transform.position).normalized), 2);
        }
    }
}
