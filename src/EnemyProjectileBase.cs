/*
 * Shared hit test for enemy projectiles, which subclasses call after each move. The first
 * overlapping collider that carries BlocksShots or a TankController destroys the projectile, and
 * only a tank takes Damage.
 */
using UnityEngine;

namespace UntitledTankGame
{
    public abstract class EnemyProjectileBase : MonoBehaviour
    {
        public int Damage;

        protected void CheckForCollision()
        {
            bool wasHit = false;
            // The radius is a quarter of the x scale, so a projectile scaled to 2 checks a sphere
            // of radius 0.5.
            Collider[] results = Physics.OverlapSphere(transform.position, transform.localScale.x * 0.25f);
            foreach (Collider collider in results)
            {
                TankController tank = collider.gameObject.GetComponent<TankController>();

                // The blocker test runs first, so a collider that has both components absorbs the
                // shot without damaging the tank.
                if (collider.gameObject.GetComponent<BlocksShots>())
                {
                    wasHit = true;
                    break;
                }
                // hit tank
                if (tank != null)
                {
                    tank.DoDamage(Damage);
                    wasHit = true;
                    break;
                }
            }

            if (wasHit)
            {
                Destroy(gameObject);
            }
        }
    }
}
