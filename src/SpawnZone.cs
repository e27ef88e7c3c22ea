/*
 * Spawn point that registers itself with EnemyManager on start and, when told, requests its
 * per-type enemy counts at random spots on the terrain within Radius. SpawnWave spawns the non-egg
 * counts and then zeroes every count through Reset, so each wave needs its counts set again; Start
 * also zeroes them, discarding values set beforehand. OldUpdate is a one-shot path that waits out
 * Delay, spawns every type including eggs, unregisters the zone and destroys its object.
 */
using System;
using UnityEngine;

namespace UntitledTankGame
{
    public sealed class SpawnZone : MonoBehaviour
    {
        public float Radius;
        public float Delay;
        public int BlerglingCount;
        public int BlerglingEggCount;
        public int HydraliskCount;
        public int HydraliskEggCount;
        public int MutaliskCount;
        public int VolatileBlerglingCount;
        public int VolatileBlerglingEggCount;
        public int UltraliskCount;
        /// <summary>
        /// Each zone has its own System.Random, used only for spawn positions.
        /// </summary>
        private System.Random Rng = new System.Random();

        /// <summary>
        /// Keeps the zone from registering twice, since both Start and OldUpdate can register it.
        /// </summary>
        private bool HasRegistered;

        public void Start()
        {
            Reset();

            if (!HasRegistered)
            {
                HasRegistered = true;
                EnemyManager.Instance.RegisterSpawnZone(this);
            }
        }
        public void OldUpdate()
        {
            if (!HasRegistered)
            {
                HasRegistered = true;
                EnemyManager.Instance.RegisterSpawnZone(this);
            }

            Delay -= Time.deltaTime;
            // Delay is reduced by the caller's frame time, and nothing spawns until it falls to
            // zero or below.
            if (Delay > 0.0f)
            {
                return;
            }

            Spawn(EnemyType.Blergling, BlerglingCount);
            Spawn(EnemyType.BlerglingEgg, BlerglingEggCount);
            Spawn(EnemyType.Hydralisk, HydraliskCount);
            Spawn(EnemyType.HydraliskEgg, HydraliskEggCount);
            Spawn(EnemyType.Mutalisk, MutaliskCount);
            Spawn(EnemyType.VolatileBlergling, VolatileBlerglingCount);
            Spawn(EnemyType.VolatileBlerglingEgg, VolatileBlerglingEggCount);
            Spawn(EnemyType.Ultralisk, UltraliskCount);

            // Unregistering and destroying the zone here means this path spawns only once.
            EnemyManager.Instance.UnregisterSpawnZone(this);
            Destroy(this.gameObject);
        }

        public void SpawnWave()
        {
            Spawn(EnemyType.Blergling, BlerglingCount);
            Spawn(EnemyType.Hydralisk, HydraliskCount);
            Spawn(EnemyType.Mutalisk, MutaliskCount);
            Spawn(EnemyType.VolatileBlergling, VolatileBlerglingCount);
            Spawn(EnemyType.Ultralisk, UltraliskCount);
            Reset();
        }

        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is added or
        /// reset.
        /// </summary>
        public void Reset()
        {
            BlerglingCount = 0;
            BlerglingEggCount = 0;
            HydraliskCount = 0;
            HydraliskEggCount = 0;
            MutaliskCount = 0;
            VolatileBlerglingCount = 0;
            VolatileBlerglingEggCount = 0;
            UltraliskCount = 0;
        }

        public void OnDrawGizmosSelected()
        {
            if (Application.isEditor)
            {
                Gizmos.DrawWireSphere(this.transform.position, Radius);
            }
        }

        private void Spawn(EnemyType enemy, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // The direction comes from two uniform values in -1..1, normalized, and the
                // distance is uniform in 0..Radius, so points gather toward the centre. If both
                // values are 0, the normalized vector is zero and the point is the centre itself.
                float rnd_x = (float)Rng.NextDouble() * 2.0f - 1.0f;
                float rnd_z = (float)Rng.NextDouble() * 2.0f - 1.0f;
                float rnd_r = (float)Rng.NextDouble() * Radius;
                var rnd_point = (new Vector3(rnd_x, 0.0f, rnd_z)).normalized;
                var specificPoint = this.transform.position + rnd_point * rnd_r;
                // The height is replaced with the terrain height sampled at that x and z.
                specificPoint.y = EnemyManager.WorldTerrain.SampleHeight(specificPoint);

                EnemyManager.Instance.RequestSpawn(enemy, specificPoint);
            }
        }
    }
}
