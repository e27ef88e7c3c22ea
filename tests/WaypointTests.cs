namespace UntitledTankGame.Tests
{
    using System.Linq;
    using UnityEngine;
    using Xunit;

    public class WaypointTests
    {
        [Fact]
        public void StartJoinsTheWaypointsIntoARing()
        {
            EngineHost.RegisterScene("Ring", () =>
            {
                var manager = new GameObject("Waypoints").AddComponent<AvoidanceWaypointManager>();
                for (int i = 0; i < 4; i++)
                {
                    manager.Waypoints.Add(new GameObject("Waypoint" + i).AddComponent<AvoidanceWaypoint>());
                }
            });
            EngineHost.LoadScene("Ring");
            EngineHost.Step();

            var waypoints = AvoidanceWaypointManager.Instance.Waypoints;
            Assert.Equal(new[] { 3, 0, 1, 2 }, waypoints.Select(w => w.PrevWaypoint));
            Assert.Equal(new[] { 1, 2, 3, 0 }, waypoints.Select(w => w.NextWaypoint));
        }
    }
}
