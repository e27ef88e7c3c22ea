namespace UntitledTankGame.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UntitledTankGame.Example;
    using Xunit;

    public class EnemyTests
    {
        /// <summary>
        /// Strength per enemy type, summed to check the first wave. A listed enemy whose type is
        /// missing here, such as an egg type, makes the lookup throw, so the first test also fails
        /// if its wave holds one.
        /// </summary>
        private static readonly Dictionary<EnemyType, int> Ratings = new Dictionary<EnemyType, int>
        {
            { EnemyType.Blergling, 1 }, { EnemyType.VolatileBlergling, 1 }, { EnemyType.Mutalisk, 2 }, { EnemyType.Hydralisk, 2 }, { EnemyType.Ultralisk, 4 },
        };

        /// <summary>
        /// Rebuilt on every read from EnemyManager's per-type lists, so it reflects removals made
        /// in the last step.
        /// </summary>
        private static List<EnemyControllerBase> Enemies => EnemyManager.Instance.AllEnemies.SelectMany(e => e.Value).ToList();

        [Fact]
        public void FirstWaveSpendsItsStrengthOnRatedTypesInTheZones()
        {
            Play.Game();
            // No enemy after 9.9 s but some after 0.2 s more places the first wave between 9.9 and
            // 10.1 s.
            EngineHost.Run(9.9f);
            Assert.Empty(Enemies);
            EngineHost.Run(0.2f);
            var manager = EnemyManager.Instance;
            // InRange includes both bounds, so the total may equal MinWaveStrength but must stay
            // below MaxWaveStrength. For bounds 4 and 8, totals 4 to 7 pass.
            Assert.InRange(Enemies.Sum(e => Ratings[e.EnemyType]), manager.MinWaveStrength, manager.MaxWaveStrength - 1);
            var zones = Play.All<SpawnZone>().ToList();
            foreach (var (type, list) in manager.AllEnemies.Select(e => (e.Key, e.Value)))
            {
                Assert.All(list, enemy =>
                {
                    Assert.Equal(type, enemy.EnemyType);
                    Assert.Equal(enemy.MaxHealth, enemy.CurrentHealth);
                    Assert.Equal(0, enemy.transform.position.y);
                    Assert.Contains(zones, z => Vector3.Distance(z.transform.position, enemy.transform.position) <= z.Radius + 2);
                });
            }
        }

        [Fact]
        public void WavesComeEvery15To25Seconds()
        {
            var tank = Play.Game();
            var seen = new HashSet<Guid>();
            var waves = new List<float>();
            for (int frame = 0; waves.Count < 2 && frame < 3000; frame++)
            {
                // Reset every frame so that attacks during the wait never bring the tank to zero,
                // which would end the game before a second wave.
                tank.CurrentHealth = tank.MaxHealth - 1;
                EngineHost.Step();
                // HashSet.Add returns true only for an unseen Guid. A frame counts as a wave's
                // arrival when it holds at least one new enemy.
                if (Enemies.Count(e => seen.Add(e.Guid)) > 0)
                {
                    waves.Add(Time.time);
                }
            }

            // Fewer than two waves within 3000 frames makes waves[1] throw. The margins around 15
            // and 25 s allow for times being read at frame steps.
            Assert.InRange(waves[1] - waves[0], 14.99f, 25.05f);
        }

        [Fact]
        public void EnemiesFaceAndApproachTheTankThenAttackInRange()
        {
            var tank = Play.Game();
            // From outside the ring, so that the obstacle stands beyond the tank on the line of fire.
            var blergling = Play.Spawn(EnemyType.Blergling, new Vector3(40, 0, 0));
            var start = blergling.transform.position;
            EngineHost.Run(1);
            // The distance covered in one second matches MoveSpeed to one decimal place. A dot
            // product of 1 to three places means it faces the tank.
            Assert.Equal(blergling.MoveSpeed, Vector3.Distance(start, blergling.transform.position), 1);
            Assert.Equal(1, Vector3.Dot(blergling.transform.forward, (tank.transform.position - blergling.transform.position).normalized), 3);
            EngineHost.Run(3);
            // By now it has struck once and stopped between MeleeAttackRange - 1 and
            // MeleeAttackRange from the tank.
            Assert.Equal(30 - blergling.MeleeAttackDamage, tank.CurrentHealth);
            Assert.InRange(Vector3.Distance(tank.transform.position, blergling.transform.position), blergling.MeleeAttackRange - 1, blergling.MeleeAttackRange);

            Play.Spawn(EnemyType.Hydralisk, new Vector3(0, 0, -30));
            // The hydralisk has fired by the time Spawn returns, leaving one laser and one flash.
            // The Mutalisk, about 27 units out, leaves one spit.
            Assert.Single(Play.All<HydraliskLaserController>());
            Assert.Single(Play.All<HydraliskLaserFlashController>());
            Play.Spawn(EnemyType.Mutalisk, new Vector3(10, 0, -25));
            Assert.Single(Play.All<MutaliskSpitController>());
        }

        [Fact]
        public void MeleeHitsAtOnceThenOncePerCooldown()
        {
            var tank = Play.Game();
            var blergling = Play.Spawn(EnemyType.Blergling, new Vector3(0, 0, 3));
            // Spawned 3 units away, it strikes during the spawn. Going 30 to 29 to 28 assumes a
            // melee damage of 1, and a second hit only after slightly more than one cooldown.
            Assert.Equal(29, tank.CurrentHealth);
            EngineHost.Run(blergling.MeleeAttackCooldown);
            Assert.Equal(29, tank.CurrentHealth);
            EngineHost.Run(0.06f);
            Assert.Equal(28, tank.CurrentHealth);
        }

        [Fact]
        public void LaserAndSpitFlyToTheTankAndDamageIt()
        {
            var tank = Play.Game();
            var laser = Shot(EnemyManager.Instance.HydraliskPrefab, tank.transform.position + new Vector3(0, 2, -20));
            var start = laser.transform.position;
            EngineHost.Run(0.2f);
            // Constant speed straight along its +z facing, checked to two decimals.
            Assert.Equal(((HydraliskLaserController)laser).Speed * 0.2f, laser.transform.position.z - start.z, 2);
            EngineHost.Run(0.5f);
            // Gone within 0.7 s in all, having dealt the 3 damage that Shot gives it. Its Damage
            // field stays readable after destruction.
            Assert.False(laser);
            Assert.Equal(30 - laser.Damage, tank.CurrentHealth);

            var spit = Shot(EnemyManager.Instance.MutaliskPrefab, tank.transform.position + new Vector3(20, 5, 10));
            // Starts about 22.9 units away (the square root of 525) and must land within 2.5 s.
            EngineHost.Run(2.5f);
            Assert.False(spit);
            Assert.Equal(30 - laser.Damage - spit.Damage, tank.CurrentHealth);

            var flash = UnityEngine.Object.Instantiate(EnemyManager.Instance.HydraliskPrefab.GetComponent<EnemyControllerBase>().RangedAttackSpawnEffect);
            EngineHost.Run(0.2f);
            // The spawn effect grows past scale 1 within 0.2 s and is destroyed by 0.4 s.
            Assert.True(flash.transform.localScale.x > 1);
            EngineHost.Run(0.2f);
            Assert.False(flash);
        }

        [Fact]
        public void ShotsStopAtBlocksShotsOrAtTheEndOfTheirLifetime()
        {
            Play.Game();
            var blocked = Shot(EnemyManager.Instance.HydraliskPrefab, Scenes.WorldCenter + new Vector3(0, 2, -30));
            // Both fly toward +z. The shot 30 units before the world center heads inward and must
            // be gone within a second. The one 100 units past the center heads outward, so only
            // its lifetime ends it.
            var free = Shot(EnemyManager.Instance.HydraliskPrefab, Scenes.WorldCenter + new Vector3(0, 2, 100));
            EngineHost.Run(1);
            Assert.False(blocked);
            EngineHost.Run(3.8f);
            // Alive at 4.8 s and gone by 5.1 s, so the lifetime lies between the two.
            Assert.True(free);
            EngineHost.Run(0.3f);
            Assert.False(free);
        }

        [Fact]
        public void AShotThatTakesTheTankToZeroEndsTheGame()
        {
            var tank = Play.Game();
            Shot(EnemyManager.Instance.HydraliskPrefab, tank.transform.position + new Vector3(0, 2, -10)).Damage = 50;
            EngineHost.Run(0.5f);
            // A 50-damage hit on 30 health leaves 0, not -20, and sets the losing message.
            Assert.Equal(0, tank.CurrentHealth);
            Assert.Equal("You LOSE!", tank.EndCondition.text);
        }

        [Fact]
        public void EggsRiseThenHatchTheirType()
        {
            Play.Game();
            var egg = (EggController)Play.Spawn(EnemyType.BlerglingEgg, new Vector3(0, 0, 30));
            // Spawn has run one frame of a three-second climb from SpawnDepth. With a FrameTime of
            // 0.02, y would be -SpawnDepth × 0.9933.
            Assert.Equal(-egg.SpawnDepth * (1 - EngineHost.FrameTime / 3), egg.transform.position.y, 3);
            EngineHost.Run(3);
            // Precision 0 only requires y within 0.5 of the ground.
            Assert.Equal(0, egg.transform.position.y, 0);
            var at = egg.transform.position;
            // Hatching removes the egg object and its list entry and leaves one blergling within 2
            // units of where the egg stood.
            EngineHost.Run(5.1f);
            Assert.False(egg);
            Assert.Empty(EnemyManager.Instance.AllEnemies[EnemyType.BlerglingEgg]);
            Assert.True(Vector3.Distance(at, Assert.Single(EnemyManager.Instance.AllEnemies[EnemyType.Blergling]).transform.position) < 2);
        }

        [Fact]
        public void AnEggKilledBeforeItHatchesNeverHatches()
        {
            Play.Game();
            var egg = (EggController)Play.Spawn(EnemyType.HydraliskEgg, new Vector3(0, 0, 30));
            // HatchTime counts down. Stepping until at most one and a half frames remain puts the
            // kill just before hatching.
            while (egg.HatchTime > EngineHost.FrameTime * 1.5f)
            {
                EngineHost.Step();
            }

            egg.CurrentHealth = 0;
            EngineHost.Run(0.1f);
            Assert.Empty(EnemyManager.Instance.AllEnemies[EnemyType.Hydralisk]);
        }

        [Fact]
        public void VolatileBlerglingExplodesInMeleeRangeAndDamagesAllNearbyOnce()
        {
            var tank = Play.Game();
            var egg = Play.Spawn(EnemyType.BlerglingEgg, new Vector3(0, 0, 5));
            var blergling = Play.Spawn(EnemyType.VolatileBlergling, new Vector3(0, 0, 3));
            // Inside melee range at spawn, it explodes at once: it is not listed, and an explosion
            // carrying its melee damage exists.
            Assert.DoesNotContain(blergling, EnemyManager.Instance.AllEnemies[EnemyType.VolatileBlergling]);
            Assert.Equal(blergling.MeleeAttackDamage, Play.One<BlerglingExplosionController>().Damage);
            EngineHost.Run(1);
            Assert.Empty(Play.All<BlerglingExplosionController>());
            Assert.Equal(30 - blergling.MeleeAttackDamage, tank.CurrentHealth);
            // The egg 2 units away and the tank 3 units away each lose the damage once, although
            // the explosion outlives its first frame.
            Assert.Equal(egg.MaxHealth - blergling.MeleeAttackDamage, egg.CurrentHealth);
        }

        [Fact]
        public void DeadEnemiesLeaveTheirListThenTheirObjectGoes()
        {
            Play.Game();
            var blergling = Play.Spawn(EnemyType.Blergling, new Vector3(0, 0, 60));
            blergling.CurrentHealth = 0;
            EngineHost.Step();
            // One step unlists the dead enemy and plays the death sound once. Its object survives
            // that step and goes on the next, since Destroy waits for the end of a frame.
            Assert.Empty(EnemyManager.Instance.AllEnemies[EnemyType.Blergling]);
            Assert.Same(EnemyManager.Instance.DeathSound, Assert.Single(EnemyManager.Instance.EnemySounds.played));
            Assert.True(blergling);
            EngineHost.Step();
            Assert.False(blergling);
        }

        [Fact]
        public void DamagedEnemiesShowAHealthBarUntilTheyDie()
        {
            Play.Game();
            var blergling = Play.Spawn(EnemyType.Blergling, new Vector3(0, 0, 60));
            Assert.Empty(Play.All<EnemyHealthBar>());
            blergling.CurrentHealth = blergling.MaxHealth / 4;
            EngineHost.Run(0.04f);
            var bar = Play.One<EnemyHealthBar>();
            Assert.Equal(0.25f, bar.HealthForeground.material.GetFloat("_HealthPercent"));
            var screen = Camera.main.WorldToScreenPoint(blergling.transform.position + new Vector3(0, 0, 4));
            // The bar sits within 2 pixels of the screen point 4 units beyond the enemy along +z.
            Assert.InRange(Vector3.Distance(screen, bar.transform.position), 0, 2);
            blergling.CurrentHealth = 0;
            EngineHost.Run(0.06f);
            Assert.Empty(Play.All<EnemyHealthBar>());
        }

        /// <summary>The ranged enemy's projectile, fired from position toward +z.</summary>
        private static EnemyProjectileBase Shot(GameObject enemyPrefab, Vector3 position)
        {
            // Damage is fixed at 3 so that tests can predict the health lost.
            var prefab = enemyPrefab.GetComponent<EnemyControllerBase>().RangedAttackProjectile;
            var shot = UnityEngine.Object.Instantiate(prefab, position, Quaternion.LookRotation(new Vector3(0, 0, 1))).GetComponent<EnemyProjectileBase>();
            shot.Damage = 3;
            return shot;
        }
    }
}
