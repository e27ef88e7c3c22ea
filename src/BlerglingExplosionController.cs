/*
 * Runs a short-lived explosion that grows each physics step, deals area damage once after half its
 * lifetime, and destroys its object when the lifetime runs out.
 */
namespace UntitledTankGame
{
    using System;
    using UnityEngine;

    public sealed class BlerglingExplosionController : MonoBehaviour
    {
        public float Lifetime = 0.75f;

        public int Damage;

        private float Remaining;

        private bool HasDoneDamage;

        public void Start()
        {
            this.Remaining = this.Lifetime;
        }

        public void FixedUpdate()
        {
            // The check comes before the decrement. With the default 0.75 s lifetime, damage lands
            // on the first step after 0.375 s have elapsed.
            if (this.Remaining < this.Lifetime * 0.5f)
            {
                this.DoDamage();
            }

            this.Remaining -= Time.deltaTime;
            if (this.Remaining < 0)
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }

            // Scale grows by 7 units per second on every axis, so over 0.75 s it gains about 5.25.
            this.transform.localScale = this.transform.localScale + new Vector3(1, 1, 1) * Time.deltaTime * 7f;
        }

        private void DoDamage()
        {
            if (this.HasDoneDamage)
            {
                return;
            }

            // Set before the sweep so that every later step past halfway returns at once.
            this.HasDoneDamage = true;

            foreach (var collider in Physics.OverlapSphere(this.transform.position, 8))
            {
                var go = collider.gameObject;
                var enemyController = go.GetComponent<EnemyControllerBase>();
                var tankController = go.GetComponent<TankController>();

                // An object carrying both components is damaged only as an enemy.
                if (enemyController != null)
                {
                    enemyController.CurrentHealth -= this.Damage;
                }
                else if (tankController != null)
                {
                    tankController.DoDamage(this.Damage);
                }
            }
        }
    }
}
