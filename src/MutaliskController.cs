/*
 * Mutalisk enemy type, which gives EnemyControllerBase the type EnemyType.Mutalisk and a move
 * speed of 5 and adds nothing else.
 */
using UnityEngine;

namespace UntitledTankGame
{
    public sealed class MutaliskController : EnemyControllerBase
    {
        public override EnemyType EnemyType { get { return EnemyType.Mutalisk; } }
        public override float MoveSpeed { get { return 5.0f; } }

    }
}
