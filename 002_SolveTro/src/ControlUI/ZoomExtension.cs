/*
 * Clamps a double into the range from min to max; for example, 5.0.Clamp(0, 3) gives Max(5,0)=5,
 * then Min(3,5)=3.
 */
using System;
namespace SolveTro.ControlUI
{
    public static class ZoomExtension
    {
        public static double Clamp(this double self, double min, double max)
        {
            return Math.Min(max, Math.Max(self, min));
        }
    }
}
