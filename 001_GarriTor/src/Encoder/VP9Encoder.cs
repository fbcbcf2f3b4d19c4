/*
 * Wraps a native encoder object behind the APVideoEncoderBase interface and labels it with
 * Codec.VP9. Construction allocates a 72-byte native block and constructs the encoder in it,
 * deleting the block if construction throws. Transform forwards each input buffer, with the
 * encoder pointer, to the shared two-argument overload. Disposal is split: disposing true goes
 * through ReleaseResources once, guarded by m_isDisposed, and disposing false calls
 * DisposeNativeObjects directly, each followed by base disposal.
 */
using System.ComponentModel;
using System.Text;
using System.Runtime.ExceptionServices;
using GarriTor.Helpers;
using System.Diagnostics;

namespace GarriTor.Encoder
{
    public partial class VP9Encoder : APVideoEncoderBase
    {
        public unsafe VP9Encoder()
            : base()
        {
            try
            {
                global::Encoder.VP8Encoder* memory = (global::Encoder.VP8Encoder*)NativeMethods.New(72);
                try
                {
                    // A null block from NativeMethods.New leaves encoder null instead of throwing here.
                    encoder = memory != null ? global::Encoder.VP8Encoder.Construct(memory) : null;
                }
                catch
                {
                    // Only the native block is freed here; the rethrown exception then also
                    // reaches the outer catch.
                    NativeMethods.Delete(memory);
                    throw;
                }
                m_isDisposed = false;
                DelegateInvocation.Invoke();
                Codec = Codec.VP9;
            }
            catch
            {
                // On any construction failure the base implementation is disposed directly,
                // bypassing this class's override, before rethrowing.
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
            // A second call after the first finds m_isDisposed set and does nothing.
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
            return Transform((global::Encoder.IBaseVideoEncoder*)encoder, inputBuffer);
        }
        public override MediaBuffer<byte> GetDecoderConfigurationInfo()
        {
            // No codec configuration record is produced for this encoder.
            return null;
        }
        #endregion

        #region Disposer
        // Protected implementation of Dispose pattern.

        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    // base.Dispose sits in finally on both branches, so a throwing native release
                    // still disposes the base.
                    base.Dispose(true);
                }
            }
            else
            {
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
