using System.Collections.Concurrent;

namespace GarriTor
{
    #pragma warning disable 1591

    /// <summary>
    /// The output queue of the codecs: a first-in first-out blocking collection.
    /// </summary>
    public class MediaBufferCollection<T> : BlockingCollection<T>
    {
        public MediaBufferCollection()
        {
        }
    }
}
