using System;

namespace GarriTor
{
    /// <summary>
    /// What every video decoder offers: Init before use, then Transform each access unit and take
    /// the decoded pictures from OutputQueue.
    /// </summary>
    public interface IVideoDecoderBase : IDisposable
    {
        VideoDecoderConfiguration Init(VideoDecoderConfiguration configuration);
        CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer);
        VideoFrameType Predict(MediaBuffer<byte> inputBuffer);
        MediaBufferCollection<MediaBuffer<byte>> OutputQueue { get; }
        void SetBufferProvider(LockableOffsetBufferProvider<OffsetBuffer<byte>> ringBuffer);
    }
}
