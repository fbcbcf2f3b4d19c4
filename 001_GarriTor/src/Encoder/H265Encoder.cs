/*
 * Wraps a native H.265 encoder. The constructor allocates a holder and the native encoder it
 * points to. Transform hands that encoder to the base class as a generic video encoder pointer,
 * and Dispose frees the native side before the base class cleans up.
 */
using System.CodeDom;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GarriTor.Container.MP4;

namespace GarriTor.Encoder
{
    public partial class H265Encoder : APVideoEncoderBase
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool m_isDisposed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool isInitialized;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        unsafe InternalH265Encoder* impl;                    // Do not manually modify H265 native encoder!

        public unsafe H265Encoder()
        {
            m_isDisposed = false;
            isInitialized = false;

            // If allocation fails, the base class is disposed and the exception is rethrown.
            try
            {
                impl = newInternalH265Encoder();
                impl->encoder = newH265EncoderNative();

                Codec = Codec.H265;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        void dispose()
        {
            if (!m_isDisposed)
            {
                disposeInternal();
                m_isDisposed = true;
            }
        }

        /// <summary>
        /// Casts the native encoder to the shared base encoder pointer type so the base Transform
        /// overload drives the encoding.
        /// </summary>
        public unsafe override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer) 
            => Transform((global::Encoder.IBaseVideoEncoder*)impl->encoder, inputBuffer);

        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both paths end in base.Dispose with the matching flag inside a finally block, so the
            // base cleanup runs even when freeing the native encoder throws.
            if (disposing)
                try
                {
                    dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            else
                try
                {
                    disposeInternal();
                }
                finally
                {
                    base.Dispose(false);
                }
        }
    }
}
