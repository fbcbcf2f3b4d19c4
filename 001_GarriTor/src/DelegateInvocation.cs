using System;

namespace GarriTor
{
    #pragma warning disable 1591

    /// <summary>
    /// The library calls this as each of its objects starts work; here it does nothing.
    /// </summary>
    public static class DelegateInvocation
    {
        public static void Invoke()
        {
        }
    }
}
