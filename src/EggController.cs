/*
 * A stationary enemy. It starts buried SpawnDepth below where it was placed and rises back over
 * TimeToSurface seconds. When HatchTime runs out, it zeroes its own health and asks EnemyManager
 * to spawn its Hatches type at its position.
 */
namespace UntitledTankGame
{
    using UnityEngine;

    public sealed class EggController : EnemyControllerBase
    {
        public override EnemyType EnemyType => EnemyType.Egg;

        public override float MoveSpeed => 0f;

        public EnemyType Hatches;

        public float HatchTime = 8f;

        public float SpawnDepth = 9f;

        /// <summary>
        /// With the default SpawnDepth of 9, the egg rises 3 units per second for 3 s.
        /// </summary>
        private float RemainingDepthTime = TimeToSurface;

        private const float TimeToSurface = 3;

        private bool HasHatched;

        /// <summary>
        /// The base Start is empty; the sink below happens once, before the first physics step.
        /// </summary>
        public override void Start()
        {
            base.Start();

            this.transform.position = new Vector3(
                this.transform.position.x,
                this.transform.position.y - SpawnDepth,
                this.transform.position.z);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // Each step raises the egg by SpawnDepth times the share of TimeToSurface that has
            // passed, so the total rise roughly equals SpawnDepth.
            if (this.RemainingDepthTime > 0)
            {
                var y = this.transform.position.y;
                y = y + this.SpawnDepth * Time.deltaTime / TimeToSurface;
                this.transform.position = new Vector3(
                    this.transform.position.x,
                    y,
                    this.transform.position.z);

                this.RemainingDepthTime -= Time.deltaTime;
            }

            this.HatchTime -= Time.deltaTime;

            // Zero health hands removal to EnemyManager's death check. The health test stops an
            // egg that was killed from hatching. HasHatched limits each egg to one spawn while it
            // waits for the manager to remove it.
            if (this.HatchTime <= 0 && this.CurrentHealth > 0 && !this.HasHatched)
            {
                this.CurrentHealth = 0;
                EnemyManager.Instance.RequestSpawn(this.Hatches, this.transform.position);
                this.HasHatched = true;
            }
        }
    }
}
