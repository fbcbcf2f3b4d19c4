/*
 * Wraps a native encoder object held through a raw pointer. The constructor allocates 52 bytes and
 * constructs the object in place, and the usual Dispose and finalizer pair releases it.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace GarriTor.Encoder
{
    public unsafe partial class WMAProEncoder : AAudioEncoderBase, IDisposable
    {
        private global::Encoder.WMAEncoder* encoder;
        private Boolean m_isDisposed;

        public WMAProEncoder()
            : base()
        {
            // Unlike the other wrappers here, this runs before the native object is allocated.
            DelegateInvocation.Invoke();

            global::Encoder.WMAEncoder* memory = (global::Encoder.WMAEncoder*)NativeMethods.New(52u);

            try
            {
                encoder = memory != null ? NativeMethods.WMAEncoderConstructor(memory) : null;
            }
            catch
            {
                // Sized delete with the same 52 bytes, then rethrow.
                NativeMethods.Delete(memory, 52u);
                throw;
            }

            // Set to AudioCodecWMAPro even when the factory built this encoder for
            // AudioCodecWMAStandard.
            base.Codec = Codec.AudioCodecWMAPro;
        }

        ~WMAProEncoder()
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
