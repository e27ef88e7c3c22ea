/*
 * Keeps one on-screen health bar per damaged enemy, keyed by enemy Guid and parented under this
 * object. On each physics step it walks every enemy listed by EnemyManager. It creates a bar the
 * first time an enemy is below full health, then updates the bar's percent and screen position and
 * marks it as visited. It then destroys bars whose enemy was not seen during that step and clears
 * the marks for the next step. Nothing runs while EnemyManager.Instance is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UntitledTankGame
{
    public class EnemyHealthTracker : MonoBehaviour
    {
        public GameObject HealthBarPrefab;

        private sealed class TrackedHealthBar
        {
            public Guid EnemyGuid;
            public EnemyControllerBase Enemy;
            public GameObject HealthBar;
            /// <summary>
            /// Set when the enemy was seen during the current step; PruneHealthBars destroys any
            /// bar still unset and resets the rest.
            /// </summary>
            public bool WasVisited;
        }

        private Dictionary<Guid, TrackedHealthBar> HealthBars { get; set; } = new Dictionary<Guid, TrackedHealthBar>();

        private void FixedUpdate()
        {
            if (EnemyManager.Instance == null)
            {
                return;
            }

            UpdateEnemies();
            PruneHealthBars();
        }
        private void UpdateEnemies()
        {
            foreach (KeyValuePair<EnemyType, List<EnemyControllerBase>> kvp in EnemyManager.Instance.AllEnemies)
            {
                foreach (var enemy in kvp.Value)
                {
                    UpdateEnemy(enemy);
                }
            }
        }
        private void PruneHealthBars()
        {
            // Guids are gathered first and removed afterwards, because a Dictionary cannot be
            // modified while it is being enumerated.
            var killedEnemies = new List<Guid>(HealthBars.Count);

            foreach (var kvp in HealthBars)
            {
                if (!kvp.Value.WasVisited)
                {
                    Destroy(kvp.Value.HealthBar);
                    killedEnemies.Add(kvp.Value.EnemyGuid);
                }

                kvp.Value.WasVisited = false;
            }

            foreach (Guid guid in killedEnemies)
            {
                HealthBars.Remove(guid);
            }
        }
        private void UpdateEnemy(EnemyControllerBase enemy)
        {
            if (!HealthBars.ContainsKey(enemy.Guid))
            {
                // Enemies at full health get no bar, so a bar first appears after the first
                // damage; once created, it stays for as long as the enemy is listed.
                if (enemy.CurrentHealth == enemy.MaxHealth)
                {
                    return;
                }

                HealthBars[enemy.Guid] = new TrackedHealthBar
                {
                    EnemyGuid = enemy.Guid,
                    Enemy = enemy,
                    HealthBar = GameObject.Instantiate(HealthBarPrefab, this.transform),
                    WasVisited = true
                };
            }

            UpdateExisting(enemy);
        }
        private void UpdateExisting(EnemyControllerBase enemy)
        {
            TrackedHealthBar healthBar = HealthBars[enemy.Guid];
            healthBar.WasVisited = true;
            healthBar.HealthBar.SetActive(true);

            // A dead enemy's bar is removed at once rather than waiting for the prune pass.
            if (enemy.CurrentHealth == 0)
            {
                Destroy(healthBar.HealthBar);
                HealthBars.Remove(enemy.Guid);
                return;
            }

            // For example, 30 of 120 health gives 0.25.
            float percent = (float)enemy.CurrentHealth / enemy.MaxHealth;
            var healthBarBehaviour = healthBar.HealthBar.GetComponent<EnemyHealthBar>();
            healthBarBehaviour.HealthPercent = percent;
            // Moves the bar to the screen-pixel point of a spot 4 units along world Z from the
            // enemy, as seen by the main camera.
            healthBar.HealthBar.transform.position = Camera.main.WorldToScreenPoint(healthBar.Enemy.transform.position + new Vector3(0.0f, 0.0f, 4.0f));
        }
    }
}
