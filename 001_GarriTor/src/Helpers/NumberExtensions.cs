using System;

namespace GarriTor.Helpers
{
    #pragma warning disable 1591

    public static class NumberExtensions
    {
        /// <summary>
        /// Seconds to the nearest tick; TimeSpan.FromSeconds rounds to whole milliseconds on .NET
        /// Framework.
        /// </summary>
        public static TimeSpan SecondsToTimeSpanAccurate(this double seconds)
        {
            return TimeSpan.FromTicks((long)Math.Round(seconds * TimeSpan.TicksPerSecond));
        }
    }
}
