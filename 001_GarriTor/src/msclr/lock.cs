using System;
using System.Threading;

namespace msclr
{
    #pragma warning disable 1591

    /// <summary>
    /// Holds the monitor of an object from construction until Dispose, as C++/CLI's msclr::lock.
    /// </summary>
    internal sealed class @lock : IDisposable
    {
        private readonly object syncRoot;

        public @lock(object syncRoot)
        {
            Monitor.Enter(syncRoot);
            this.syncRoot = syncRoot;
        }

        public void Dispose()
        {
            Monitor.Exit(syncRoot);
        }
    }
}
