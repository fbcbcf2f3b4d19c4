/*
 * Owns one native decoder object through a raw pointer. The constructor allocates 24 bytes of
 * native memory and runs the native constructor inside them. Dispose() takes the guarded managed
 * path, while the finalizer calls the native release directly.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;

namespace GarriTor.Decoder
{
    public unsafe partial class DTSDecoder : AAudioDecoderBase, IDisposable
    {
        private AudioDecoderConfiguration configuration;

        private global::Decoder.DTSDecoderImpl* decoder;
        private Boolean m_isDisposed;

        public DTSDecoder()
            : base()
        {
            global::Decoder.DTSDecoderImpl* memory = (global::Decoder.DTSDecoderImpl*)NativeMethods.New(24u);

            try
            {
                decoder = memory != null ? NativeMethods.DTSDecoderImplConstructor(memory) : null;
            }
            catch
            {
                NativeMethods.Delete(memory);
                // Frees the raw block before rethrowing, so a failing native constructor does not
                // leak the 24 bytes.
                throw;
            }

            DelegateInvocation.Invoke();
        }

        ~DTSDecoder()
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

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Dispose() arrives here with true and goes through the flag check; the finalizer
            // passes false and skips it.
            if (disposing)
                DisposeManaged();
            else
                DisposeNative();
        }

        public sealed override void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released the native object, so the finalizer must not run
            // as well.
            GC.SuppressFinalize(this);
        }
    }
}
