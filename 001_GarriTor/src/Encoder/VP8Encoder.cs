/*
 * Wraps a native VP8 encoder object behind the APVideoEncoderBase interface. The constructor
 * allocates and constructs the native object. Transform passes that object with each input buffer
 * to the two-argument Transform overload. Dispose releases native state before base disposal. The
 * managed path goes through ReleaseResources, whose m_isDisposed flag makes repeated calls do
 * nothing, while Dispose(false) calls DisposeNativeObjects directly.
 */
using System.ComponentModel;
using System.Text;
using System.Runtime.ExceptionServices;
using GarriTor.Helpers;
using System.Diagnostics;

namespace GarriTor.Encoder
{
    public partial class VP8Encoder : APVideoEncoderBase
    {
        /// <summary>
        /// Native encoder is placed in a 72-byte block from NativeMethods.New; the block is freed here
        /// only if its construction throws, after that the native object owns it.
        /// </summary>
        public unsafe VP8Encoder()
            : base()
        {
            try
            {
                global::Encoder.VP8Encoder* memory = (global::Encoder.VP8Encoder*)NativeMethods.New(72);
                try
                {
                    encoder = memory != null ? global::Encoder.VP8Encoder.Construct(memory) : null;
                }
                catch
                {
                    NativeMethods.Delete(memory);
                    throw;
                }
                m_isDisposed = false;
                DelegateInvocation.Invoke();
                Codec = Codec.VP8;
            }
            catch
            {
                // Any failure above, including DelegateInvocation.Invoke or the Codec assignment,
                // runs base.Dispose(true) before the exception is rethrown; the call goes straight
                // to the base implementation, not to this class's override.
                base.Dispose(true);
                throw;
            }
        }

        #region Members Fields
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private unsafe global::Encoder.VP8Encoder* encoder;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool m_isDisposed;
        #endregion

        #region Private Methods
        private void ReleaseResources()
        {
            if (!m_isDisposed)
            {
                DisposeNativeObjects ();
                m_isDisposed = true;
            }
        }
        #endregion

        #region Methods
        public override unsafe CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            // The native encoder pointer is reinterpreted as its IBaseVideoEncoder view for the
            // shared Transform overload.
            return Transform((global::Encoder.IBaseVideoEncoder*)encoder, inputBuffer);
        }
        public override MediaBuffer<byte> GetDecoderConfigurationInfo()
        {
            // This encoder offers no decoder configuration data; callers always get null.
            return null;
        }
        #endregion

        #region Disposer
        // Protected implementation of Dispose pattern.

        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes base disposal run even when ReleaseResources throws.
            if (disposing)
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // Without the m_isDisposed guard, this path frees native objects directly and
                // still reaches base.Dispose(false) through finally.
                try
                {
                    DisposeNativeObjects();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion
    }
}
