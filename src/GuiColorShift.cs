/*
 * Base behaviour that computes ShiftedColor by blending between neighbouring ColorPalette entries
 * over time. It applies the colour to no graphic itself; subclasses such as TextButton read
 * ShiftedColor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UntitledTankGame
{
    /// <summary>
    /// MonoBehaviour that shifts a color through a palette over time
    /// </summary>
    public class GuiColorShift : MonoBehaviour
    {
        public bool ColorShift = true;
        public float ColorShiftRate = 5.0f;

        protected Color ShiftedColor = Color.white;

        public Color[] ColorPalette = new Color[]
        {
            new Color(0.75f, 0.22f, 0.17f),
            new Color(1.0f, 0.5f, 0.0f),
            new Color(0.25f, 0.85f, 0.3f),
            new Color(0.17f, 0.71f, 0.96f),
            new Color(0.7f, 0.31f, 0.9f)
        };

        private int PaletteIndex = 0;

        protected virtual void Start()
        {
        }

        /// <summary>
        /// Shift ShiftedColor, hue shifts through time
        /// </summary>
        protected virtual void Update()
        {
            if (!ColorShift)
            {
                return;
            }

            // ColorShiftRate is seconds per palette step. At rate 5 and Time.time 12, value is
            // 2.4, so the colour is 40% of the way from entry 2 to entry 3.
            float value = Time.time / ColorShiftRate;
            float frac = MathUtils.GetFractionalPart(value);
            // The integer part selects the current entry, wrapped over the palette length; an
            // empty palette throws here on the modulo.
            PaletteIndex = (int)value % ColorPalette.Length;

            Color myColor = ColorPalette[PaletteIndex];
            Color nextColor = ColorPalette[MathUtils.ModCircular(PaletteIndex + 1, ColorPalette.Length)];
            ShiftedColor = Color.Lerp(myColor, nextColor, frac);
        }
    }
}
