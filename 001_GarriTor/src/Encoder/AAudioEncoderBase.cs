using System.Diagnostics;

namespace GarriTor.Encoder
{
    /// <summary>
    /// Base of the audio encoders: Init hands the configuration to the encoder, Transform one PCM
    /// buffer, and the coded packets come out of OutputQueue.
    /// </summary>
    public abstract class AAudioEncoderBase : IAudioEncoderBase
    {
        protected Stopwatch stopWatch = new Stopwatch();

        protected AAudioEncoderBase()
        {
            OutputQueue = new MediaBufferCollection<MediaBuffer<byte>>();
        }

        public Codec Codec { get; set; }

        public MediaBufferCollection<MediaBuffer<byte>> OutputQueue { get; private set; }

        public virtual AudioEncoderConfiguration Init(AudioEncoderConfiguration configuration)
        {
            configuration.InitializationStatus = CodecOperationStatus.NO_IMPLEMENTATION;
            return configuration;
        }

        public virtual CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return CodecOperationStatus.NO_IMPLEMENTATION;
        }

        public virtual MediaBuffer<byte> GetDecoderConfigurationInfo()
        {
            return null;
        }

        public virtual void Dispose()
        {
        }
    }
}
