/*
 * Drives a health bar's shader property from HealthPercent, which other code writes, clamped to
 * 0..1 on each physics step.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UntitledTankGame
{
    public sealed class EnemyHealthBar : MonoBehaviour
    {
        public float HealthPercent = 1.0f;

        public RawImage HealthForeground;

        public void Start()
        {
            // Clones the material so that setting the percent on one bar leaves other bars that
            // share the prefab's material unchanged.
            HealthForeground.material = GameObject.Instantiate(HealthForeground.material);
        }

        public void FixedUpdate()
        {
            HealthForeground?.material.SetFloat("_HealthPercent", Mathf.Clamp(HealthPercent, 0.0f, 1.0f));
        }
    }
}
