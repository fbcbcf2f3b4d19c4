using System;

namespace GarriTor.Decoder
{
    /// <summary>
    /// Base of the audio decoders: Init hands the configuration to the decoder, Transform one coded
    /// buffer, and the decoded PCM comes out of OutputQueue.
    /// </summary>
    public abstract class AAudioDecoderBase : IDisposable
    {
        protected AAudioDecoderBase()
        {
            OutputQueue = new MediaBufferCollection<MediaBuffer<byte>>();
        }

        public MediaBufferCollection<MediaBuffer<byte>> OutputQueue { get; private set; }

        public virtual AudioDecoderConfiguration Init(AudioDecoderConfiguration configuration)
        {
            configuration.InitializationStatus = CodecOperationStatus.NO_IMPLEMENTATION;
            return configuration;
        }

        public virtual CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return CodecOperationStatus.NO_IMPLEMENTATION;
        }

        public virtual void Dispose()
        {
        }
    }
}
