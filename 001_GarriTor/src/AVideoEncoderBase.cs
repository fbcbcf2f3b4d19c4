using System;

namespace GarriTor
{
    /// <summary>
    /// Base of the video encoders: Init marks the configuration OK, Transform feeds one picture,
    /// and the coded frames wait in OutputQueue.
    /// </summary>
    public abstract class AVideoEncoderBase : IDisposable
    {
        private readonly MediaBufferCollection<MediaBuffer<byte>> outputQueue = new MediaBufferCollection<MediaBuffer<byte>>();

        protected AVideoEncoderBase()
        {
        }

        public Codec Codec { get; set; }

        public virtual VideoEncoderConfiguration Init(VideoEncoderConfiguration configuration)
        {
            configuration.InitializationStatus = CodecOperationStatus.OK;
            return configuration;
        }

        /// <summary>
        /// An encoder without an engine encodes nothing.
        /// </summary>
        public virtual CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return CodecOperationStatus.NO_IMPLEMENTATION;
        }

        public virtual MediaBufferCollection<MediaBuffer<byte>> OutputQueue
        {
            get { return outputQueue; }
        }

        /// <summary>
        /// Null when the codec has no decoder configuration to offer.
        /// </summary>
        public virtual MediaBuffer<byte> GetDecoderConfigurationInfo()
        {
            return null;
        }

        public virtual void Dispose()
        {
        }
    }
}
