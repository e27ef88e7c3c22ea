/*
 * Bobs its object vertically: each physics step adds a sine-based drift to its height, and TOffset
 * shifts the phase between objects.
 */
namespace UntitledTankGame
{
    using UnityEngine;

    public sealed class DropShipTitleController : MonoBehaviour
    {
        public float Drift = 0.5f;

        public float TOffset;

        public void FixedUpdate()
        {
            var yDrift = Mathf.Sin(Time.time + this.TOffset) * Time.deltaTime * this.Drift;

            this.transform.position = new Vector3(
                this.transform.position.x,
                this.transform.position.y + yDrift,
                this.transform.position.z);
        }
    }
}
