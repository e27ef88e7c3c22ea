/*
 * Shared per-step behaviour for every enemy type. Each FixedUpdate measures the direction and
 * distance to EnemyManager.TargetLocation, raycasts for line of sight, and turns to face the
 * target. It then picks one action: melee if in range and visible, else ranged if in range and
 * visible, else move. Movement steps toward the target on the terrain, or toward
 * AvoidanceWaypointManager waypoints when sight is blocked. Subclasses supply EnemyType and
 * MoveSpeed, and EnemyManager sets and reads CurrentHealth.
 */
namespace UntitledTankGame
{
    using System;
    using UnityEngine;

    public abstract class EnemyControllerBase : MonoBehaviour
    {
        public Guid Guid = Guid.NewGuid();

        public int MaxHealth;

        public int CurrentHealth;

        public abstract EnemyType EnemyType { get; }

        public abstract float MoveSpeed { get; }

        public bool MeleeAttack;

        public int MeleeAttackDamage;

        public float MeleeAttackRange;

        public float MeleeAttackCooldown;

        /// <summary>
        /// Decreases only while melee is the chosen action. When it is zero or below, the next
        /// melee call strikes.
        /// </summary>
        private float MeleeAttackActiveCooldown = 0;

        public bool RangedAttack;

        public int RangedAttackDamage;

        public float RangedAttackRange;

        public float RangedAttackCooldown;

        private float RangedAttackActiveCooldown = 0;

        public Transform RangedAttackSpawnPoint;

        public GameObject RangedAttackProjectile;

        public GameObject RangedAttackSpawnEffect;
        /// <summary>
        /// Each ranged shot destroys this previous effect before creating a new one, so at most one
        /// effect per enemy is alive.
        /// </summary>
        private GameObject RangedAttackSpawnEffectInstance;

        protected Vector3 DirectionToTarget { get; set; }

        protected float DistanceToTarget { get; set; }

        /// <summary>
        /// Ground height under the current x and z, which needs EnemyManager.WorldTerrain to be
        /// set.
        /// </summary>
        protected float TerrainHeight => EnemyManager.WorldTerrain.SampleHeight(this.transform.position);

        /// <summary>
        /// The current detour target. It is cleared while line of sight holds and picked again as
        /// the nearest waypoint once sight is lost.
        /// </summary>
        private AvoidanceWaypoint MovingToWaypoint;

        public float SpawnTime;

        protected bool HasLineOfSight = false;

        public virtual void Start()
        {
        }

        public virtual void FixedUpdate()
        {
            // The line-of-sight raycast uses the direction and distance just computed, so
            // UpdateState must run first.
            this.UpdateState();
            this.UpdateLineOfSight();
            this.transform.LookAt(EnemyManager.TargetLocation, Vector3.up);

            var shouldMeleeAttack = this.MeleeAttack && this.DistanceToTarget <= this.MeleeAttackRange;
            var shouldRangedAttack = this.RangedAttack && this.DistanceToTarget <= this.RangedAttackRange;

            // When both ranges cover the target, melee wins. Without line of sight the enemy
            // moves, even when the target is in range.
            if (this.HasLineOfSight && shouldMeleeAttack)
            {
                this.OnMeleeAttack();
            }
            else if (this.HasLineOfSight && shouldRangedAttack)
            {
                this.OnRangedAttack();
            }
            else
            {
                this.OnMove();
            }
        }

        private void UpdateState()
        {
            var toTarget = EnemyManager.TargetLocation - this.transform.position;
            this.DirectionToTarget = toTarget.normalized;
            this.DistanceToTarget = toTarget.magnitude;
        }

        public virtual void OnDeath()
        {
        }

        protected virtual void OnMove()
        {
            // Stationary enemies, such as eggs with MoveSpeed 0, skip movement entirely.
            if (MathUtils.IsZero(this.MoveSpeed))
            {
                return;
            }

            var pos = this.CalculatePosition(this.DirectionToTarget);

            // Avoid may replace pos with a step toward a waypoint; its y then comes from that
            // step, not from TerrainHeight.
            this.Avoid(ref pos);

            this.transform.position = pos;
        }

        private Vector3 CalculatePosition(Vector3 direction)
        {
            var pos = this.transform.position;

            pos = pos + direction * this.MoveSpeed * Time.deltaTime;

            // TerrainHeight samples transform.position, so the height comes from the old x and z,
            // not the new ones.
            pos = new Vector3(pos.x, this.TerrainHeight, pos.z);

            return pos;
        }

        private void Avoid(ref Vector3 position)
        {
            if (this.HasLineOfSight)
            {
                this.MovingToWaypoint = null;
                return;
            }

            // The nearest waypoint is measured from the proposed position, not the current one.
            if (this.MovingToWaypoint == null)
            {
                this.MovingToWaypoint = AvoidanceWaypointManager.Instance.NearestWaypoint(position);
            }

            // Within 1 unit of the waypoint, the enemy switches to whichever neighbour is closer
            // to the target, with ties going to next. Example: prev 30 units from the target and
            // next 40 selects prev.
            if (Vector3.Distance(this.transform.position, this.MovingToWaypoint.transform.position) < 1.0f)
            {
                var prevWaypoint = AvoidanceWaypointManager.Instance.Waypoints[this.MovingToWaypoint.PrevWaypoint];
                var nextWaypoint = AvoidanceWaypointManager.Instance.Waypoints[this.MovingToWaypoint.NextWaypoint];

                if (Vector3.Distance(prevWaypoint.transform.position, EnemyManager.TargetLocation)
                    <
                    Vector3.Distance(nextWaypoint.transform.position, EnemyManager.TargetLocation))
                {
                    this.MovingToWaypoint = prevWaypoint;
                }
                else
                {
                    this.MovingToWaypoint = nextWaypoint;
                }
            }

            // Steps MoveSpeed times deltaTime toward the waypoint from the current position. At
            // speed 10 with a 0.02 s step, that is 0.2 units.
            position = this.transform.position +
                       ((this.MovingToWaypoint.transform.position - this.transform.position).normalized *
                        this.MoveSpeed *
                        Time.deltaTime);
        }

        private void UpdateLineOfSight()
        {
            // Starts true, so with no hits the target counts as visible. The first hit within
            // range that carries BlocksShots clears it.
            this.HasLineOfSight = true;

            foreach (var hit in Physics.RaycastAll(this.transform.position, this.DirectionToTarget, this.DistanceToTarget))
            {
                if (hit.collider.gameObject.GetComponent<BlocksShots>() != null)
                {
                    this.HasLineOfSight = false;
                    break;
                }
            }
        }

        protected virtual void OnMeleeAttack()
        {
            // The cooldown starts at 0, so the first call strikes at once. After that, each call
            // only subtracts deltaTime: a 1 s cooldown at 0.02 s steps waits about 50 calls
            // between strikes.
            if (this.MeleeAttackActiveCooldown > 0)
            {
                this.MeleeAttackActiveCooldown -=
                    Time.deltaTime;
                return;
            }

            this.MeleeAttackActiveCooldown = this.MeleeAttackCooldown;
            // Damage goes straight to the tank EnemyManager currently targets, with no projectile
            // or hit test.
            EnemyManager.Instance.Target.DoDamage(this.MeleeAttackDamage);
        }

        protected virtual void OnRangedAttack()
        {
            if (this.RangedAttackActiveCooldown > 0)
            {
                this.RangedAttackActiveCooldown -=
                    Time.deltaTime;
                return;
            }

            this.RangedAttackActiveCooldown = this.RangedAttackCooldown;

            if (this.RangedAttackSpawnEffectInstance != null)
            {
                UnityEngine.Object.Destroy(this.RangedAttackSpawnEffectInstance);
            }

            if (this.RangedAttackSpawnEffect != null)
            {
                // Parented to the spawn point so the effect moves with the enemy, then turned to
                // the enemy's facing.
                this.RangedAttackSpawnEffectInstance =
                    Instantiate(this.RangedAttackSpawnEffect, this.RangedAttackSpawnPoint);
                this.RangedAttackSpawnEffectInstance.transform.rotation = this.transform.rotation;
            }

            if (this.RangedAttackProjectile != null)
            {
                // Created under the spawn point to take a position relative to it, then unparented
                // so it travels on its own. The prefab needs an EnemyProjectileBase, or the Damage
                // assignment fails.
                GameObject gameObject = Instantiate(
                    this.RangedAttackProjectile,
                    this.RangedAttackSpawnPoint);
                gameObject.GetComponent<EnemyProjectileBase>().Damage = this.RangedAttackDamage;
                gameObject.transform.parent = null;
            }
        }
    }
}
