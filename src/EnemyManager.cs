/*
 * Central enemy coordinator, published through the static Instance. Each frame it counts down to
 * the next wave, refreshes the target tank and TargetLocation from PlayerObject, then handles
 * deaths in two phases. Enemies at zero health are pulled from AllEnemies and queued, and their
 * objects are destroyed on the next frame. A wave spends a random strength budget on enemy types
 * by challenge rating, adds the picks to random registered SpawnZones, and then tells every zone
 * to spawn. RequestSpawn maps a single type to its prefab and places it on the terrain.
 */
namespace UntitledTankGame
{
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class EnemyManager : MonoBehaviour
    {
        public static EnemyManager Instance = null;

        public GameObject PlayerObject;

        public GameObject TerrainObject;

        public GameObject BlerglinEggPrefab;
        public GameObject BlerglingPrefab;

        public GameObject HydraliskEggPrefab;
        public GameObject HydraliskPrefab;

        public GameObject MutaliskPrefab;

        public GameObject VolatileBleglingEggPrefab;
        public GameObject VolatileBlerglingPrefab;

        public GameObject UltraliskPrefab;

        public float MinSpawnInterval = 15;
        public float MaxSpawnInterval = 25;

        /// <summary>
        /// The countdown keeps running without a player, so the first wave fires on the first frame
        /// a player exists after 10 s.
        /// </summary>
        private float NextWaveIn = 10;

        private bool AllowedToSendWaves = true;

        public int MinWaveStrength = 10;
        public int MaxWaveStrength = 20;

        public TankController Target;

        public AudioSource EnemySounds;
        public AudioClip DeathSound;

        /// <summary>
        /// Static so that enemies can read it without a reference. It holds the world centre until
        /// an Update with a player copies the player's position.
        /// </summary>
        public static Vector3 TargetLocation = new Vector3(256, 0, 256);
        /// <summary>
        /// Set in Start from TerrainObject, and null if that object is missing. Both spawning and
        /// enemy height sampling call SampleHeight on it.
        /// </summary>
        public static Terrain WorldTerrain = null;

        public Vector3 WorldCenter = new Vector3(256, 0, 256);
        
        /// <summary>
        /// Holds one list per enemy type, created in Start. ExternalSpawn and SpawnEnemy index it
        /// directly, so a type without an entry throws KeyNotFoundException.
        /// </summary>
        public Dictionary<EnemyType, List<EnemyControllerBase>> AllEnemies = new Dictionary<EnemyType, List<EnemyControllerBase>>();

        /// <summary>
        /// Enemies found dead this frame; their objects are destroyed at the start of the next
        /// death pass.
        /// </summary>
        private List<EnemyControllerBase> KillList = new List<EnemyControllerBase>();

        private List<SpawnZone> SpawnZones = new List<SpawnZone>();

        /// <summary>
        /// The wave-strength cost of each type. Eggs have no entry, so waves never pick them
        /// directly.
        /// </summary>
        private static readonly Dictionary<EnemyType, int> EnemyChallengeRatings = new Dictionary<EnemyType, int>
        {
            { EnemyType.Blergling, 1 },
            { EnemyType.VolatileBlergling, 1 },
            { EnemyType.Mutalisk, 2 },
            { EnemyType.Hydralisk, 2 },
            { EnemyType.Ultralisk, 4 },
        };

        private System.Random Rng { get; set; }

        public void Start()
        {
            EnemyManager.Instance = this;
            // The terrain must be found before any enemy spawns or moves, because both sample its
            // height.
            EnemyManager.WorldTerrain = this.TerrainObject?.GetComponent<Terrain>();
                
            this.AllEnemies[EnemyType.BlerglingEgg] = new List<EnemyControllerBase>();
            this.AllEnemies[EnemyType.Blergling] = new List<EnemyControllerBase>();
                
            this.AllEnemies[EnemyType.HydraliskEgg] = new List<EnemyControllerBase>();
            this.AllEnemies[EnemyType.Hydralisk] = new List<EnemyControllerBase>();
                
            this.AllEnemies[EnemyType.Mutalisk] = new List<EnemyControllerBase>();
                
            this.AllEnemies[EnemyType.VolatileBlerglingEgg] = new List<EnemyControllerBase>();
            this.AllEnemies[EnemyType.VolatileBlergling] = new List<EnemyControllerBase>();
                
            this.AllEnemies[EnemyType.Ultralisk] = new List<EnemyControllerBase>();

            this.Rng = new System.Random();
        }

        public void Update()
        {
            this.NextWaveIn -= Time.deltaTime;

            // Without a player, the countdown still runs but there are no waves, target updates or
            // death handling.
            if (this.PlayerObject == null)
            {
                return;
            }

            if (this.AllowedToSendWaves && this.NextWaveIn < 0)
            {
                this.SpawnWave();

                // The float Random.Range includes both ends, so by default the next wave comes 15
                // to 25 s later.
                this.NextWaveIn = UnityEngine.Random.Range(this.MinSpawnInterval, this.MaxSpawnInterval);
            }

            // Fetched again every frame, so melee damage follows whichever tank PlayerObject
            // currently carries.
            this.Target = this.PlayerObject.GetComponent<TankController>();
            EnemyManager.TargetLocation = this.PlayerObject.transform.position;

            this.HandleDeaths();
        }

        public void RegisterSpawnZone(SpawnZone spawnZone)
        {
            this.SpawnZones.Add(spawnZone);
        }

        public void UnregisterSpawnZone(SpawnZone spawnZone)
        {
            this.SpawnZones.Remove(spawnZone);
        }

        private SpawnZone GetRandomSpawnZone()
        {
            // The integer Random.Range excludes its max, so every zone can be picked. With no
            // registered zones, the index throws, so a wave needs at least one zone.
            return this.SpawnZones[UnityEngine.Random.Range(0, this.SpawnZones.Count)];
        }

        /// <summary>
        /// Returns the zone with the smallest Delay, keeping the first on ties, or null when no
        /// zones are registered.
        /// </summary>
        public SpawnZone NextSpawnZone()
        {
            SpawnZone nextSpawnZone = null;
            float nextTime = float.MaxValue;

            foreach (var spawnZone in this.SpawnZones)
            {
                if (spawnZone.Delay < nextTime)
                {
                    nextTime = spawnZone.Delay;
                    nextSpawnZone = spawnZone;
                }
            }

            return nextSpawnZone;
        }

        /// <summary>
        /// Tracks an enemy created elsewhere so that death handling covers it. Unlike SpawnEnemy,
        /// this does not reset its health.
        /// </summary>
        public void ExternalSpawn(EnemyControllerBase enemy)
        {
            if (enemy == null)
            {
                return;
            }

            this.AllEnemies[enemy.EnemyType].Add(enemy);
        }

        /// <summary>
        /// An EnemyType without a case here spawns nothing.
        /// </summary>
        public void RequestSpawn(EnemyType enemyType, Vector3 position)
        {
            switch (enemyType)
            {
                case EnemyType.BlerglingEgg:
                    this.SpawnBlerglingEgg(position);
                    break;
                case EnemyType.Blergling:
                    this.SpawnBlergling(position);
                    break;
                case EnemyType.HydraliskEgg:
                    this.SpawnHydraliskEgg(position);
                    break;
                case EnemyType.Hydralisk:
                    this.SpawnHydralisk(position);
                    break;
                case EnemyType.Mutalisk:
                    this.SpawnMutalisk(position);
                    break;
                case EnemyType.VolatileBlerglingEgg:
                    this.SpawnVolatileBlerglingEgg(position);
                    break;
                case EnemyType.VolatileBlergling:
                    this.SpawnVolatileBlergling(position);
                    break;
                case EnemyType.Ultralisk:
                    this.SpawnUltralisk(position);
                    break;
            }
        }

        private void SpawnWave()
        {
            // The integer Random.Range excludes its max, so the defaults give a budget of 10 to
            // 19.
            var waveStrength = Random.Range(this.MinWaveStrength, this.MaxWaveStrength);
            var candidateTypes = new List<EnemyType>(EnemyChallengeRatings.Keys);
            
            // Draws types at random and skips any that cost more than what remains, until the
            // budget is exactly zero; the cost-1 types make that reachable. Example: a budget of 5
            // takes an Ultralisk (4), rejects a Hydralisk (2), then takes a Blergling (1).
            while (waveStrength > 0)
            {
                var randEnemyType = candidateTypes[Random.Range(0, candidateTypes.Count)];
                int challengeRating;
                
                if (EnemyChallengeRatings.TryGetValue(randEnemyType, out challengeRating) && challengeRating <= waveStrength)
                {
                    // Each picked unit goes to its own random zone, spreading a wave across zones.
                    var spawn = GetRandomSpawnZone();
                    switch (randEnemyType)
                    {
                        case EnemyType.Blergling:
                            spawn.BlerglingCount++;
                            break;
                        case EnemyType.VolatileBlergling:
                            spawn.VolatileBlerglingCount++;
                            break;
                        case EnemyType.Hydralisk:
                            spawn.HydraliskCount++;
                            break;
                        case EnemyType.Mutalisk:
                            spawn.MutaliskCount++;
                            break;
                        case EnemyType.Ultralisk:
                            spawn.UltraliskCount++;
                            break;
                    }

                    waveStrength -= challengeRating;
                }
            }

            
            // Every registered zone is told to spawn, including zones that received nothing this
            // wave.
            foreach (var spawnZone in this.SpawnZones)
            {
                spawnZone.SpawnWave();
            }
        }

        public void ActivateWaves()
        {
            this.AllowedToSendWaves = true;
        }

        private void SpawnBlerglingEgg(Vector3 spawnPosition)
        {
            this.SpawnEnemy(EnemyType.BlerglingEgg, this.BlerglinEggPrefab, spawnPosition);
        }

        private void SpawnBlergling(Vector3 spawnPosition)
        {
            this.SpawnEnemy(EnemyType.Blergling, this.BlerglingPrefab, spawnPosition);
        }

        private void SpawnHydraliskEgg(Vector3 spawnPosition)
        {
            this.SpawnEnemy(EnemyType.HydraliskEgg, this.HydraliskEggPrefab, spawnPosition);
        }

        private void SpawnHydralisk(Vector3 spawnPosition)
        {
            this.SpawnEnemy(EnemyType.Hydralisk, this.HydraliskPrefab, spawnPosition);
        }

        private void SpawnMutalisk(Vector3 spawnPosition)
        {
            this.SpawnEnemy(EnemyType.Mutalisk, this.MutaliskPrefab, spawnPosition);
        }

        private void SpawnVolatileBlerglingEgg(Vector3 spawnPosition)
        {
            this.SpawnEnemy(EnemyType.VolatileBlerglingEgg, this.VolatileBleglingEggPrefab, spawnPosition);
        }

        private void SpawnVolatileBlergling(Vector3 spawnPosition)
        {
            this.SpawnEnemy(EnemyType.VolatileBlergling, this.VolatileBlerglingPrefab, spawnPosition);
        }

        private void SpawnUltralisk(Vector3 spawnPosition)
        {
            this.SpawnEnemy(EnemyType.Ultralisk, this.UltraliskPrefab, spawnPosition);
        }

        /// <summary>
        /// A null prefab spawns nothing, and a prefab without an EnemyControllerBase is destroyed
        /// straight after creation.
        /// </summary>
        private void SpawnEnemy(EnemyType enemyType, GameObject prefab, Vector3 spawnPosition)
        {
            if (prefab == null)
            {
                return;
            }

            // The caller's y is replaced by the terrain height at x and z.
            spawnPosition.y = EnemyManager.WorldTerrain.SampleHeight(spawnPosition);
            var enemyObject = UnityEngine.Object.Instantiate(prefab);
            enemyObject.transform.position = spawnPosition;

            var enemyController = enemyObject.GetComponent<EnemyControllerBase>();
            if (enemyController == null)
            {
                UnityEngine.Object.Destroy(enemyObject);
                return;
            }

            // Health starts full, using the MaxHealth set on the prefab.
            enemyController.CurrentHealth = enemyController.MaxHealth;

            this.AllEnemies[enemyType].Add(enemyController);
        }

        private void HandleDeaths()
        {
            // Destroying first removes enemies queued last frame before this frame's dead are
            // queued. Each dead enemy therefore gets one frame between OnDeath and destruction.
            this.RemoveDeadEnemies();

            this.CheckForDeaths();
        }

        private void RemoveDeadEnemies()
        {
            foreach (var enemy in this.KillList)
            {
                UnityEngine.Object.Destroy(enemy.transform.gameObject);
            }

            this.KillList.Clear();
        }

        private void CheckForDeaths()
        {
            foreach (var queueEntry in this.AllEnemies)
            {
                var removeQueue = new List<int>();

                for (int i = 0; i < queueEntry.Value.Count; i++)
                {
                    var enemy = queueEntry.Value[i];

                    // Hatched eggs zero their own health, so they are also removed here.
                    if (enemy.CurrentHealth <= 0)
                    {
                        removeQueue.Add(i);
                        enemy.OnDeath();
                        this.KillList.Add(enemy);
                        // Plays one death sound at half volume for each dead enemy.
                        this.EnemySounds.PlayOneShot(this.DeathSound, 0.5f);
                    }
                }

                // Removes indices from highest to lowest so earlier removals do not shift later
                // ones. Example: dead at 1 and 3 removes index 3 first, then 1.
                for (var i = removeQueue.Count - 1; i >= 0; i--)
                {
                    queueEntry.Value.RemoveAt(removeQueue[i]);
                }
            }
        }
    }
}
