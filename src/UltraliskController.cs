/*
 * Ultralisk enemy type, which gives EnemyControllerBase the type EnemyType.Ultralisk and a move
 * speed of 5 and adds nothing else.
 */
using UnityEngine;

namespace UntitledTankGame
{
    public sealed class UltraliskController : EnemyControllerBase
    {
        public override EnemyType EnemyType { get { return EnemyType.Ultralisk; } }
        public override float MoveSpeed { get { return 5.0f; } }
    }
}
