/*
 * Encodes PCM through a native encoder that is allocated and constructed in the constructor. Init
 * passes the PCM format to the encoder, and each Transform queues every packet it yields into
 * OutputQueue as a key frame. An explicit Dispose goes through DisposeManaged, whose m_isDisposed
 * flag makes it run once. The finalizer calls DisposeNative directly.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace GarriTor.Encoder
{
    /// <summary>
    /// AAC LC encoder.
    /// </summary>
    public unsafe class AACEncoder : AAudioEncoderBase, IDisposable
    {
        private global::Encoder.AACEncoder* encoder;
        private Boolean m_isDisposed;

        public AACEncoder()
            : base()
        {
            // Construct runs on the raw block from New, and its returned pointer is stored.
            encoder = ((global::Encoder.AACEncoder*)NativeMethods.New((uint)sizeof(global::Encoder.AACEncoder)))->Construct();

            DelegateInvocation.Invoke();
            base.Codec = Codec.AudioCodecAAC_LC;
        }

        ~AACEncoder()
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
            if (encoder != null)
            {
                encoder->Dispose();
                NativeMethods.Delete(encoder);
            }

            encoder = null;
        }

        /// <summary>
        /// Hands the PCM format to the engine; INIT_ERROR when it refuses it.
        /// </summary>
        public override AudioEncoderConfiguration Init(AudioEncoderConfiguration configuration)
        {
            // Init must come before Dispose, because disposal leaves the encoder pointer null.
            configuration.InitializationStatus = encoder->Init(configuration.Channels, configuration.Samplerate, configuration.BitsPerSample)
                ? CodecOperationStatus.OK : CodecOperationStatus.INIT_ERROR;

            return configuration;
        }

        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return AudioPackets.Drain(inputBuffer, (data, length) => encoder->Encode(data, length), OutputQueue);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // The finalizer path skips the flag, and DisposeNative's null check still keeps the
            // encoder from being freed twice.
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
