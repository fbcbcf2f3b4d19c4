/*
 * Wraps a native MPEG-4 encoder allocated in the constructor. Transform passes it to the base
 * class as a generic video encoder pointer, and Dispose frees it before the base class cleans up.
 */
using System.CodeDom;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace GarriTor.Encoder
{
    public partial class MPEG4Encoder : APVideoEncoderBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool m_isDisposed;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        unsafe global::Encoder.MPEG4Encoder* encoder;                    // Do not manually modify MPEG4 native encoder!

        public unsafe MPEG4Encoder()
        {
            m_isDisposed = false;
            // Codec is set only after the native encoder exists; on failure the base is disposed
            // and the exception is rethrown.
            try
            {
                encoder = newMPEG4Encoder();
                Codec = Codec.MPEG4;

                DelegateInvocation.Invoke();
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
        /// Every call reuses the same native encoder, so Transform is only valid between
        /// construction and disposal.
        /// </summary>
        public override unsafe CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer) 
            => Transform((global::Encoder.IBaseVideoEncoder*)encoder, inputBuffer);

        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // base.Dispose sits in finally blocks, so it runs with the matching flag even if
            // freeing the native encoder throws.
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
