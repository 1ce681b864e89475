using System;

namespace GartaRo
{
    /// <summary>
    /// Volume conversions between a value on a scale and a percent of it.
    /// </summary>
    public static class ConvertationVolume
    {
        /// <summary>
        /// The percent that value makes of maxValue, rounded. For example 25 of 50 gives 50.
        /// </summary>
        public static int PercentFromValueInt(double value, double maxValue)
        {
            return (int)Math.Round(value * 100.0 / maxValue);
        }
    }
}
