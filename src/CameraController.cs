/*
 * Keeps the camera above the tank each physics step, using the mouse wheel to zoom and lagging
 * behind the tank relative to the world centre.
 */
namespace UntitledTankGame
{
    using UnityEngine;

    public class CameraController : MonoBehaviour
    {
        public TankController Tank;

        void Start()
        {

        }

        void FixedUpdate()
        {
            var scroll = Input.GetAxis("Mouse ScrollWheel");

            var pos = this.gameObject.transform.position;
            if (scroll != 0)
            {
                pos.y += (scroll > 0) ? -8f : 8f;
                pos.y = Mathf.Clamp(pos.y, 40f, 160f);
            }
            // Height 40 gives 0.6 of the tank's offset from the world centre, and 160 gives 0.8.
            // For example, at 100 the factor is 0.7.
            var speedMul = Mathf.Lerp(0.6f, 0.8f, (pos.y - 40f) / (160f - 40));
            var newPos = ((Tank.transform.position - Tank.WorldCenter) * speedMul) + Tank.WorldCenter;
            pos.x = newPos.x;
            pos.z = newPos.z;

            this.gameObject.transform.SetPositionAndRotation(pos, this.gameObject.transform.rotation);
        }
    }
}
