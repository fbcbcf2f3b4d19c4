/*
 * Hardware-accelerated H.264 engine used by H264Encoder. It builds a native encoder in a raw
 * 104-byte allocation. For each Transform it passes that encoder, viewed as the shared native
 * encoder interface, to the base class. Disposal guards its own cleanup with a flag and always
 * finishes with the base class's disposal for the same mode.
 */
using System.Diagnostics.CodeAnalysis;
using GarriTor.Rtp;
using GarriTor.Helpers;

namespace GarriTor.Encoder
{
    internal unsafe partial class H264EncoderAccelerated : APVideoEncoderBase
    {
        private global::Encoder.H264Encoder2* encoder;
        private H264FrameCreator fc;
        private bool m_isDisposed;
        private bool isInitialized;

        public H264EncoderAccelerated()
        {
            m_isDisposed = false;
            try
            {
                isInitialized = false;
                // If the native constructor throws, the raw block is freed before the error is
                // rethrown; a null allocation leaves the encoder pointer null.
                var memory = (global::Encoder.H264Encoder2*)NativeMethods.New(104u);
                try
                {
                    encoder = memory != null ? NativeMethods.ConstructH264Encoder2(memory) : null;
                }
                catch
                {
                    NativeMethods.Delete(memory, 104u);
                    throw;
                }
                Codec = Codec.H264;
                fc = null;

                DelegateInvocation.Invoke();
            }
            catch
            {
                // On any failure the base class is disposed before the exception propagates.
                base.Dispose(true);
                throw;
            }
        }

        private void DisposeManaged()
        {
            if (!m_isDisposed)
            {
                DisposeUnmanaged();
                m_isDisposed = true;
            }
        }

        public override unsafe CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            // The base class does the encoding against the native interface pointer.
            return base.Transform((global::Encoder.IBaseVideoEncoder*)encoder, inputBuffer);
        }

        protected override void Dispose(bool managed)
        {
            if (managed)
            {
                try
                {
                    DisposeManaged();
                }
                finally
                {
                    // The base disposal runs in finally, so it happens even if the local cleanup
                    // throws.
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    DisposeUnmanaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
