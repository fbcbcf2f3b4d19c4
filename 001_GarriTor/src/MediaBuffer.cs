using System;

namespace GarriTor
{
    #pragma warning disable 1591

    /// <summary>
    /// One unit of media data with its times: the data lives in an <see cref="OffsetBuffer{T}"/>,
    /// and EndTime is StartTime plus the duration.
    /// </summary>
    public class MediaBuffer<T>
    {
        public MediaBuffer(OffsetBuffer<T> buffer)
        {
            Buffer = buffer;
        }

        public MediaBuffer(T[] data)
            : this(new OffsetBuffer<T>(data))
        {
        }

        /// <summary>
        /// A zeroed buffer of size elements.
        /// </summary>
        public MediaBuffer(int size)
            : this(new T[size])
        {
        }

        /// <summary>
        /// The third argument is the duration, not the end time.
        /// </summary>
        public MediaBuffer(T[] data, TimeSpan start, TimeSpan duration)
            : this(data)
        {
            StartTime = start;
            EndTime = start + duration;
        }

        public OffsetBuffer<T> Buffer { get; private set; }

        public bool IsKeyFrame { get; set; }

        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }

        /// <summary>
        /// Time spent producing this buffer.
        /// </summary>
        public TimeSpan ProcessingTime { get; set; }

        /// <summary>
        /// Copies the times and the key-frame flag of source, not its data; returns this buffer.
        /// </summary>
        public MediaBuffer<T> CopyMetaDataFrom(MediaBuffer<T> source)
        {
            StartTime = source.StartTime;
            EndTime = source.EndTime;
            ProcessingTime = source.ProcessingTime;
            IsKeyFrame = source.IsKeyFrame;
            return this;
        }
    }
}
