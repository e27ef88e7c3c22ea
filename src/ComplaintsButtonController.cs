/*
 * Text button that, after the shared TextButton click handling sets its released state, activates
 * the assigned ComplaintsObject when clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UntitledTankGame
{
    public class ComplaintsButtonController : TextButton
    {
        public GameObject ComplaintsObject;

        /// <summary>
        /// Shows the complaints object when clicked
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            ComplaintsObject.SetActive(true);
        }
    }
}
