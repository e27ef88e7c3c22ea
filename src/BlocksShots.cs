/*
 * Marker component: an enemy loses line of sight if a ray hit carries it.
 */
namespace UntitledTankGame
{
    using UnityEngine;

    public sealed class BlocksShots : MonoBehaviour
    {
    }
}
