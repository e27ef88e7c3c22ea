namespace UntitledTankGame
{
    using UnityEngine;

    /// <summary>
    ///     It's like a blarg but it's blergier.
    /// </summary>
    public sealed class BlerglingController : EnemyControllerBase
    {
        public override EnemyType EnemyType => EnemyType.Blergling;

        /// <summary>
        /// The speed is fixed in code and is not exposed to the Inspector.
        /// </summary>
        public override float MoveSpeed => 10f;
    }
}
