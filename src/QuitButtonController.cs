using UnityEngine;
using UnityEngine.EventSystems;

namespace UntitledTankGame
{
    /// <summary>
    /// Button that quits the application
    /// </summary>
    public class QuitButtonController : TextButton
    {
        /// <summary>
        /// Quits the application when clicked
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            Application.Quit();
        }
    }
}
