namespace UntitledTankGame
{
    using System;

    public static class MathUtils
    {
        /// <summary>
        /// The remainder of value / modulus within 0..modulus-1, so that -1 wraps to the last index.
        /// </summary>
        public static int ModCircular(int value, int modulus)
        {
            return ((value % modulus) + modulus) % modulus;
        }

        /// <summary>
        /// The part after the decimal point: 2.25 gives 0.25.
        /// </summary>
        public static float GetFractionalPart(float value)
        {
            return value - (float)Math.Floor(value);
        }

        public static bool IsZero(float value)
        {
            return Math.Abs(value) < 1e-6f;
        }
    }
}
