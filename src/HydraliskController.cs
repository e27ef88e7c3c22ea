/*
 * Hydralisk enemy type, which gives EnemyControllerBase the type EnemyType.Hydralisk and a move
 * speed of 7 and adds nothing else.
 */
using UnityEngine;

namespace UntitledTankGame
{
    public sealed class HydraliskController : EnemyControllerBase
    {
        public override EnemyType EnemyType { get { return EnemyType.Hydralisk; } }
        public override float MoveSpeed { get { return 7.0f; } }
    }
}
