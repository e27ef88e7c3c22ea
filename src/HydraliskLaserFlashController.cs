/*
 * Flash effect that grows its x and y scale from 1 to Expansion over Duration seconds and then
 * destroys its object.
 */
using UnityEngine;

namespace UntitledTankGame
{
    public sealed class HydraliskLaserFlashController : MonoBehaviour
    {
        public float Duration = 0.35f;
        public float Expansion = 5.0f;
        private float Elapsed = 0.0f;

        public void Update()
        {
            Elapsed += Time.deltaTime;
            if (Elapsed > Duration)
            {
                Destroy(gameObject);
            }

            // For example, halfway through a 0.35-second flash with Expansion 5, the scale is 3,
            // and z stays at 1.
            float scale = Mathf.Lerp(1.0f, Expansion, Mathf.Clamp(Elapsed / Duration, 0.0f, 1.0f));
            gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);
        }
    }
}
