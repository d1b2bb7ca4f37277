using UnityEngine;

namespace PELDETEC.Essentials
{
    public static class MathExt
    {
        /// <summary>
        /// Hyperbolic tangent. It keeps the stretch values inside (-1, 1), so the squash stays
        /// bounded.
        /// </summary>
        public static float Tanh(float input)
        {
            return 1f - (2f / (Mathf.Exp(2f * input) + 1f));
        }

        /// <summary>
        /// The remainder that is never negative: Mod(-1, 12) is 11.
        /// </summary>
        public static int Mod(int a, int b)
        {
            return (a % b + b) % b;
        }
    }
}
