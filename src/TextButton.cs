using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UntitledTankGame
{
    /// <summary>
    ///  Behaviour for context-specific buttons (i.e. on the Title Screen)
    ///  Implements behaviour shared between different button types
    /// </summary>
    public class TextButton : GuiColorShift, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        protected enum TextState
        {
            None,
            Inside,
            Clicked,
            Released
        };

        public bool IsButton = true;
        public bool SizeShift = true;
        public int SizeShiftAddition = 8;
        public float SizeShiftRate = 0.2f;

        protected TextState ControllerState;

        private float SizeShiftTargetTime;
        private int OriginalSize;
        private Color OriginalColor;

        protected Text Text
        {
            get
            {
                return gameObject.GetComponent<Text>();
            }
        }

        protected override void Start()
        {
            // Store original color
            OriginalColor = Text.color;
            OriginalSize = Text.fontSize;
        }

        /// <summary>
        /// Base function, if ColorShift is enabled the base shifts colors
        /// </summary>
        protected override void Update()
        {
            base.Update();
            Text.color = (ColorShift) ? ShiftedColor : OriginalColor;

            PerformSizeShift();
            HandleState();
        }

        private void PerformColorShift()
        {
            if (!ColorShift)
            {
                Text.color = OriginalColor;
                return;
            }
        }

        private void PerformSizeShift()
        {
            if (!SizeShift)
            {
                return;
            }

            float timeAmount = Mathf.Clamp(SizeShiftTargetTime - Time.time, 0.0f, SizeShiftRate);
            int fontSize = (int)Mathf.Lerp(OriginalSize + SizeShiftAddition, OriginalSize, timeAmount / SizeShiftRate);
            Text.fontSize = fontSize;
        }

        /// <summary>
        /// Sets text color or size according to the pointer state
        /// </summary>
        private void HandleState()
        {
            if (!IsButton)
            {
                return;
            }

            switch (ControllerState)
            {
                case TextState.Inside:
                    Text.color = new Color(0.38f, 0.67f, 0.91f);
                    break;

                case TextState.Clicked:
                    Text.color = new Color(0.38f, 0.67f, 0.91f);
                    break;

                case TextState.Released:
                    Text.color = Color.white;
                    break;

                default:
                    Text.fontSize = OriginalSize;
                    break;
            }
        }
        /// <summary>
        /// Base OnPointerClick, all buttons use whenever they are clicked and released
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            ControllerState = TextState.Released;
        }

        /// <summary>
        /// When MouseEnters, expand button
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            ControllerState = TextState.Inside;
            SizeShiftTargetTime = Time.time + SizeShiftRate;
        }

        /// <summary>
        /// Shrinks button back to normal
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            ControllerState = TextState.None;
        }

        /// <summary>
        /// When MouseClicked, highlights button while clicked
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            ControllerState = TextState.Clicked;
        }
    }
}
