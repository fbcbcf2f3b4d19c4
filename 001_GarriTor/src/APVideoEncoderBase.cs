using System;
using GarriTor.Encoder;
using Video.Common;

namespace GarriTor
{
    /// <summary>
    /// Base of the encoders that wrap a native engine. Each hands its engine, seen as
    /// IBaseVideoEncoder, to the protected Transform, which queues one coded frame per picture
    /// with the picture's times; an input marked as a key frame asks the engine for one.
    /// </summary>
    public abstract class APVideoEncoderBase : AVideoEncoderBase
    {
        protected APVideoEncoderBase()
            : base()
        {
        }

        ~APVideoEncoderBase()
        {
            Dispose(false);
        }

        public VideoFrameType LastEncodedFrameType { get; private set; }

        private protected unsafe CodecOperationStatus Transform(global::Encoder.IBaseVideoEncoder* encoder, MediaBuffer<byte> inputBuffer)
        {
            Network.RawPacket* packet;
            NativeCodecOperationStatusType status;
            byte* data = (byte*)inputBuffer.Buffer.Pin().ToPointer();
            try
            {
                status = encoder->Encode(data, (uint)inputBuffer.Buffer.Count, inputBuffer.IsKeyFrame, &packet);
            }
            finally
            {
                inputBuffer.Buffer.Unpin();
            }

            var frame = new byte[packet->_length];
            System.Runtime.InteropServices.Marshal.Copy(new IntPtr(packet->_data), frame, 0, frame.Length);
            var output = new MediaBuffer<byte>(frame).CopyMetaDataFrom(inputBuffer);
            output.IsKeyFrame = packet->IsKeyFrame;
            NativeMethods.RawPacketDestructor(packet);
            NativeMethods.Delete(packet, 104u);
            LastEncodedFrameType = output.IsKeyFrame ? VideoFrameType.IFrame : VideoFrameType.PredictedFrame;
            OutputQueue.Add(output);
            return APVideoEncoderBaseHelper.ConvertStatusToManaged(status);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
