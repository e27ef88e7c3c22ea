/*
 * Text button that, after the shared TextButton click handling, loads the Intro Movie Scene when
 * clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UntitledTankGame
{
    public sealed class StartGameController : TextButton
    {
        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            SceneManager.LoadScene("Intro Movie Scene");
        }
    }
}
