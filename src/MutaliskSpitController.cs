/*
 * Spit projectile that is aimed once at EnemyManager.TargetLocation when it starts, then flies
 * straight at Speed and is tested for hits on each physics step.
 */
using UnityEngine;

namespace UntitledTankGame
{
    public sealed class MutaliskSpitController : EnemyProjectileBase
    {
        public float Speed = 10.0f;
        private float Lifetime;

        private void Start()
        {
            Vector3 targetVector = EnemyManager.TargetLocation - transform.position;
            float distance = targetVector.magnitude;
            transform.forward = targetVector.normalized;
            // Lifetime is travel time plus a quarter second, so 20 units at speed 10 lasts 2.25
            // seconds, and a shot that passes the aim point without hitting anything is removed
            // shortly after.
            Lifetime = (distance / Speed) + 0.25f; // Arbitrary amount to explode after hitting intentional target
        }

        private void FixedUpdate()
        {
            Lifetime -= Time.deltaTime;
            if (Lifetime <= 0.0f)
            {
                Destroy(gameObject);
                return;
            }

            transform.position += transform.forward * Speed * Time.deltaTime;

            CheckForCollision();
        }
    }
}
