/*
 * Evaluates a polynomial in elapsed game time, with coefs_[i] multiplying the i-th power.
 */
using Microsoft.Xna.Framework;

namespace SteelMaths
{
    public class PolynomialEquation : Equation
    {
        protected float[] coefs_;

        public PolynomialEquation(float[] coefs)
        {
            // The caller's array is kept by reference, so later changes to it alter results.
            coefs_ = coefs;
        }

        public override float ComputePos(GameTime t)
        {
            float val = 0;
            float timeVal;

            // Empty coefs give 0; e.g. {1, 2, 3} at 10 ms gives 1 + 20 + 300 = 321.
            if (coefs_.Length != 0)
            {
                timeVal = 1;
                val = coefs_[0];

                for(int i = 1; i < coefs_.Length; i++)
                {
                    // t is the total elapsed game time in milliseconds, as in GeneralEquation.
                    timeVal *= (float)t.TotalGameTime.TotalMilliseconds; 
                    val += coefs_[i] * timeVal;
                }
            }

            return val;
        }
    }
}
