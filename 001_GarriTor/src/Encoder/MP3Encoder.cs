/*
 * Wraps a native encoder object held through a raw pointer and turns PCM buffers into encoded
 * packets. Transform pins the input and hands it to the native Encode once, then keeps calling
 * Encode with a null pointer until it returns null. Each native packet is copied into a managed
 * key-frame buffer with its timestamps and queued on OutputQueue. No decoder configuration data is
 * produced.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GarriTor.Helpers;

namespace GarriTor.Encoder
{
    public unsafe partial class MP3Encoder : AAudioEncoderBase, IDisposable
    {
        private global::Encoder.MPEGAEncoder* encoder;
        private Boolean m_isDisposed;

        public MP3Encoder()
            : base()
        {
            m_isDisposed = false;

            global::Encoder.MPEGAEncoder* memory = (global::Encoder.MPEGAEncoder*)NativeMethods.New(448u);

            try
            {
                encoder = memory != null ? NativeMethods.MPEGAEncoderConstructor(memory) : null;
            }
            catch
            {
                NativeMethods.Delete(memory, 448u);
                throw;
            }

            DelegateInvocation.Invoke();
            base.Codec = Codec.AudioCodecMP3;
        }

        ~MP3Encoder()
        {
            Dispose(false);
        }

        private void DisposeManaged()
        {
            if (m_isDisposed == false)
            {
                DisposeNative();

                // note disposing has been done.
                m_isDisposed = true;
            }
        }

        public  override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            stopWatch.Restart();

            Byte[] coded;
            global::Network.RawPacket* nPacket;
            MediaBuffer<byte> _outputBuffer;
            CodecOperationStatus _status;
            TimeSpan pts;
            TimeSpan dur;

            // Pinning keeps the managed array from moving while native code reads it through this
            // pointer; Unpin below releases it.
            Byte* data = (Byte*)inputBuffer.Buffer.Pin().ToPointer();

            _status = CodecOperationStatus.Error;

            nPacket = NativeMethods.MPEGAEncoderEncode(encoder, data, (UInt32)inputBuffer.Buffer.Count);

            // A null first packet leaves the status at Error; any packet at all means Success.
            if (nPacket != null)
            {
                _status = CodecOperationStatus.Success;

                do
                {
                    coded = new Byte[nPacket->_length];

                    // The copy must come before RawPacketDestructor and Delete below, which
                    // release the native packet.
                    Marshal.Copy(new IntPtr(nPacket->_data), coded, 0, coded.Length);

                    dur = ((Double)nPacket->_duration).SecondsToTimeSpanAccurate();
                    pts = ((Double)nPacket->_pts).SecondsToTimeSpanAccurate();

                    _outputBuffer = new MediaBuffer<byte>(coded, pts, dur);

                    _outputBuffer.IsKeyFrame = true;// audio frames are all key frames.

                    NativeMethods.RawPacketDestructor(nPacket);
                    // Sized delete of the 104-byte native packet, after its destructor has run.
                    NativeMethods.Delete(nPacket, 104u);

                    // Measured from the start of Transform, so each later packet from the same
                    // call reports a larger value.
                    _outputBuffer.ProcessingTime = stopWatch.Elapsed;

                    OutputQueue.Add(_outputBuffer);

                    // Later calls pass null instead of the input pointer, so the same input is not
                    // fed twice; the loop ends at the first null packet.
                    nPacket = NativeMethods.MPEGAEncoderEncode(encoder, null, (UInt32)inputBuffer.Buffer.Count);
                }
                while (nPacket != null);
            }

            inputBuffer.Buffer.Unpin();

            return _status;
        }

        public override MediaBuffer<byte> GetDecoderConfigurationInfo()
        {
            return null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
                DisposeManaged();
            else
                DisposeNative();
        }

        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
