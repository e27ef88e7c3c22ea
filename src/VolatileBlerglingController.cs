/*
 * Fast blergling variant whose melee attack sets its own health to zero. On death it spawns the
 * Explosion prefab at its position with the explosion's Damage set to MeleeAttackDamage.
 */
using UnityEngine;

namespace UntitledTankGame
{
    public sealed class VolatileBlerglingController : EnemyControllerBase
    {
        public GameObject Explosion;
        public override EnemyType EnemyType { get { return EnemyType.VolatileBlergling; } }
        public override float MoveSpeed { get { return 15.0f; } }

        public override void OnDeath()
        {
            // The Explosion prefab needs a BlerglingExplosionController, or GetComponent returns
            // null and the Damage assignment throws.
            var explosion = Instantiate(Explosion, transform.position, Quaternion.identity).GetComponent<BlerglingExplosionController>();
            explosion.Damage = MeleeAttackDamage;
        }
        protected override void OnMeleeAttack()
        {
            CurrentHealth = 0;
        }
    }
}
