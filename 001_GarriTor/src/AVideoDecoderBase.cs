using System;

namespace GarriTor
{
    /// <summary>
    /// Base of the video decoders. Init records the configuration and marks it OK; a decoder
    /// hands each access unit to its native engine through the protected Transform.
    /// </summary>
    public abstract class AVideoDecoderBase : IVideoDecoderBase
    {
        protected LockableOffsetBufferProvider<OffsetBuffer<byte>> ringBuffer;
        protected VideoDecoderConfiguration configuration;
        private readonly MediaBufferCollection<MediaBuffer<byte>> outputQueue = new MediaBufferCollection<MediaBuffer<byte>>();

        public virtual VideoDecoderConfiguration Init(VideoDecoderConfiguration configuration)
        {
            this.configuration = configuration;
            configuration.InitializationStatus = CodecOperationStatus.OK;
            return configuration;
        }

        /// <summary>
        /// A decoder without an engine decodes nothing.
        /// </summary>
        public virtual CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return CodecOperationStatus.NO_IMPLEMENTATION;
        }

        /// <summary>
        /// A decoder that cannot tell frame types apart reports None.
        /// </summary>
        public virtual VideoFrameType Predict(MediaBuffer<byte> inputBuffer)
        {
            return VideoFrameType.None;
        }

        public virtual MediaBufferCollection<MediaBuffer<byte>> OutputQueue
        {
            get { return outputQueue; }
        }

        public virtual void SetBufferProvider(LockableOffsetBufferProvider<OffsetBuffer<byte>> ringBuffer)
        {
            this.ringBuffer = ringBuffer;
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// The engine returns the access unit's picture as one packet; it is queued with the
        /// input's times and key flag.
        /// </summary>
        private protected unsafe CodecOperationStatus Transform(global::Decoder.IBaseVideoDecoder* decoder, MediaBuffer<byte> inputBuffer)
        {
            Network.RawPacket* packet;
            byte* data = (byte*)inputBuffer.Buffer.Pin().ToPointer();
            try
            {
                packet = decoder->Decode(data, (uint)inputBuffer.Buffer.Count);
            }
            finally
            {
                inputBuffer.Buffer.Unpin();
            }

            var picture = new byte[packet->_length];
            System.Runtime.InteropServices.Marshal.Copy(new IntPtr(packet->_data), picture, 0, picture.Length);
            NativeMethods.RawPacketDestructor(packet);
            NativeMethods.Delete(packet, 104u);
            outputQueue.Add(new MediaBuffer<byte>(picture).CopyMetaDataFrom(inputBuffer));
            return CodecOperationStatus.OK;
        }
    }
}
