/*
 * Intro scene timer that loads the Game Scene after Duration seconds, or earlier when Space or
 * Escape is released.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UntitledTankGame
{
    public sealed class IntroMovie : MonoBehaviour
    {
        public float Duration = 53.0f;

        public void Update()
        {
            Duration -= Time.deltaTime;
            if (Duration <= 0.0f || Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Escape))
            {
                SceneManager.LoadScene("Game Scene");
            }
        }
    }
}
