/*
 * Laser projectile that flies straight along its forward direction at Speed units per second,
 * checks for hits after each move and removes itself after Lifetime seconds.
 */
using UnityEngine;

namespace UntitledTankGame
{
    public sealed class HydraliskLaserController : EnemyProjectileBase
    {
        public float Speed = 1.0f;
        public float Lifetime = 5.0f;
        public void FixedUpdate()
        {
            Lifetime -= Time.deltaTime;
            if (Lifetime <= 0.0f)
            {
                Destroy(gameObject);
                // Returning here keeps the destroyed object from being moved or tested again in
                // this step.
                return;
            }

            transform.position += transform.forward * Speed * Time.deltaTime;

            CheckForCollision();
        }
    }
}
