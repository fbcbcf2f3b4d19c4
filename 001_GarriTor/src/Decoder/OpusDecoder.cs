/*
 * Wraps a native decoder object held through a raw pointer. The constructor allocates and
 * constructs it, and Init passes it the channel count and sample rate and records the result in
 * the configuration. Transform feeds input through AudioPackets.Drain using the native Decode call
 * and queues into OutputQueue, and disposal destroys and frees the object. Init and Transform
 * dereference the pointer directly, so they belong between construction and disposal.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;

namespace GarriTor.Decoder
{
    public unsafe class OpusDecoder : AAudioDecoderBase, IDisposable
    {
        AudioDecoderConfiguration configuration;

        private global::Decoder.OpusDecoderImpl* decoder;
        private Boolean m_isDisposed;

        public OpusDecoder()
            : base()
        {
            global::Decoder.OpusDecoderImpl* memory = (global::Decoder.OpusDecoderImpl*)NativeMethods.New(24u);

            try
            {
                // When New returns null, decoder stays null and DisposeNative later skips the
                // release.
                decoder = memory != null ? NativeMethods.OpusDecoderImplConstructor(memory) : null;
            }
            catch
            {
                NativeMethods.Delete(memory);
                throw;
            }

            DelegateInvocation.Invoke();
        }

        ~OpusDecoder()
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

        private unsafe void DisposeNative()
        {
            if (decoder != null)
            {
                // The native destructor runs first and Delete then frees the raw block; the
                // reverse order would run the destructor on freed memory.
                NativeMethods.OpusDecoderImplDestructor(decoder);
                NativeMethods.Delete(decoder);
            }

            // Clearing the pointer makes any repeated DisposeNative call a no-op.
            decoder = null;
        }

        public override AudioDecoderConfiguration Init(AudioDecoderConfiguration configuration)
        {
            this.configuration = configuration;
            // A true result from the native Init maps to OK and false maps to INIT_ERROR; the
            // status is written into the configuration that is returned.
            configuration.InitializationStatus = decoder->Init(configuration.Channels, configuration.Samplerate)
                ? CodecOperationStatus.OK : CodecOperationStatus.INIT_ERROR;

            return configuration;
        }

        /// <summary>
        /// Decodes one Opus packet into 16-bit PCM.
        /// </summary>
        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            // The lambda reads the decoder field each time Drain invokes it.
            return AudioPackets.Drain(inputBuffer, (data, length) => decoder->Decode(data, length), OutputQueue);
        }

        internal unsafe Int32 GetPitch()
        {
            return NativeMethods.OpusDecoderImplGetPitch(decoder);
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
