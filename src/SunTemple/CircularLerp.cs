/*
 * Interpolates between two angles in degrees, going the shorter way round the circle.
 */
using UnityEngine;

namespace SunTemple
{
    public static class CircularLerp
    {
        public static float Clerp(float start, float end, float value)
        {
            float min = 0.0f;
            float max = 360.0f;
            float half = Mathf.Abs((max - min) / 2.0f);
            float retval = 0.0f;
            float diff = 0.0f;
            // When the gap exceeds 180 degrees it wraps instead: from 350 to 10 at value 0.5, diff
            // is 20 × 0.5 = 10, which gives 360 rather than 0.
            if ((end - start) < -half)
            {
                diff = ((max - start) + end) * value;
                retval = start + diff;
            }
            else if ((end - start) > half)
            {
                diff = -((max - end) + start) * value;
                retval = start + diff;
            }
            else retval = start + (end - start) * value;
            return retval;
        }
    }
}
