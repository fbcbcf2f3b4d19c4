using System;

namespace GarriTor.Helpers
{
    #pragma warning disable 1591

    public static class Precondition
    {
        /// <summary>
        /// Throws InvalidOperationException with message when condition is false.
        /// </summary>
        public static void Evaluate(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }
    }
}
