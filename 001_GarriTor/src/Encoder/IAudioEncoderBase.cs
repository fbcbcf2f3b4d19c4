using System;

namespace GarriTor.Encoder
{
    /// <summary>
    /// An audio encoder as AudioEncoderFactory hands it out.
    /// </summary>
    public interface IAudioEncoderBase : IDisposable
    {
        Codec Codec { get; }

        AudioEncoderConfiguration Init(AudioEncoderConfiguration configuration);

        CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer);

        MediaBufferCollection<MediaBuffer<byte>> OutputQueue { get; }

        MediaBuffer<byte> GetDecoderConfigurationInfo();
    }
}
