using System;

namespace GarriTor
{
    #pragma warning disable 1591

    /// <summary>
    /// A hook the library calls as each of its objects starts work; it runs the delegate
    /// registered with it, if any.
    /// </summary>
    public static class DelegateInvocation
    {
        private static Action hook;

        public static void Register(Action action)
        {
            hook = action;
        }

        public static void Invoke()
        {
            Action local = hook;
            if (local != null)
                local();
        }
    }
}
