/*
 * Software H.264 engine used by H264Encoder; it mirrors the accelerated engine but builds its
 * native encoder in a raw 96-byte allocation. Each Transform hands that encoder, as the shared
 * native interface pointer, to the base class. Disposal runs the local cleanup once, then the base
 * class's disposal.
 */
using System.Diagnostics.CodeAnalysis;
using GarriTor.Rtp;
using GarriTor.Helpers;

namespace GarriTor.Encoder
{
    internal unsafe partial class H264EncoderSoftware : APVideoEncoderBase
    {
        private global::Encoder.H264Encoder* encoder;
        private H264FrameCreator fc;
        private bool isInitialized;

        public H264EncoderSoftware()
        {
            try
            {
                isInitialized = false;
                // A throwing native constructor frees this block and rethrows; a null allocation
                // leaves encoder null.
                var memory = (global::Encoder.H264Encoder*)NativeMethods.New(96u);
                try
                {
                    encoder = memory != null ? NativeMethods.ConstructH264Encoder(memory) : null;
                }
                catch
                {
                    NativeMethods.Delete(memory, 96u);
                    throw;
                }
                Codec = Codec.H264;
                fc = null;

                DelegateInvocation.Invoke();
            }
            catch
            {
                // Any failure disposes the base class before rethrowing.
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
            // Encoding itself happens in the base class against the native encoder.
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
                    // The finalizer path also reaches the base class's disposal, passing false,
                    // even if the local cleanup throws.
                    base.Dispose(false);
                }
            }
        }
    }
}
