/*
 * Rolls enemy waves on a timer. Every MinSpawnInterval to MaxSpawnInterval seconds, while
 * AllowedToSendWaves is set, SpawnWave picks a random strength budget and then draws random enemy
 * types, each costing its challenge rating, until the budget is spent. The first wave is rolled on
 * the first frame, because NextWaveIn starts at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace UntitledTankGame
{
    public class SpawnManager : MonoBehaviour
    {
        private bool AllowedToSendWaves = true; 
        public float MinSpawnInterval = 15.0f;
        public float MaxSpawnInterval = 25.0f;

        /// <summary>
        /// Cost of each type against the wave budget; only the types listed here can be drawn, so
        /// egg types never appear in a wave.
        /// </summary>
        private static readonly Dictionary<EnemyType, int> EnemyChallengeRatings = new Dictionary<EnemyType, int>()
        {
            { EnemyType.Blergling, 1 },
            { EnemyType.VolatileBlergling, 1 },
            { EnemyType.Mutalisk, 2 },
            { EnemyType.Hydralisk, 2 },
            { EnemyType.Ultralisk, 4 }
        };

        public int MinWaveStrength = 10;
        public int MaxWaveStrength = 20;

        private float NextWaveIn = 0.0f;

        void Start ()
        {
        }

        void Update ()
        {
            NextWaveIn -= Time.deltaTime;

            if (AllowedToSendWaves && NextWaveIn < 0.0f)
            {
                SpawnWave();
                NextWaveIn = UnityEngine.Random.Range(MinSpawnInterval, MaxSpawnInterval);
            }
        }

        private void SpawnWave()
        {
            // The integer overload of Random.Range excludes its max, so the defaults give 10 to
            // 19.
            int totalStrength = UnityEngine.Random.Range(MinWaveStrength, MaxWaveStrength);

            var availableTypes = new List<EnemyType>(EnemyChallengeRatings.Keys);
            var wave = new List<EnemyType>();
            // A type that costs more than what remains is skipped and another is drawn. Because
            // the cheapest cost is 1, the loop always ends: with 3 left, a 4-cost draw is skipped
            // while a 1 or 2 is taken.
            while (totalStrength > 0)
            {
                EnemyType type = availableTypes[UnityEngine.Random.Range(0, availableTypes.Count)];
                int cost = 0;
                if (EnemyChallengeRatings.TryGetValue(type, out cost))
                {
                    if (cost <= totalStrength)
                    {
                        wave.Add(type);
                        totalStrength -= cost;
                    }
                }
            }
        }
        public void ActivateWaves()
        {
            AllowedToSendWaves = true;
        }
    }
}
