/*
 * Wraps a native encoder object held through a raw pointer. Init reads an Opus-specific
 * configuration and passes the format, application, bitrate and CBR flag to the native Init,
 * recording OK or INIT_ERROR. Transform feeds input through AudioPackets.Drain with the native
 * Encode call into OutputQueue. The constructor and dispose methods create and release the native
 * object, and no decoder configuration data is produced.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;

namespace GarriTor.Encoder
{
    public unsafe class OpusEncoder : AAudioEncoderBase, IDisposable
    {
        private Byte[] privateData;
        private global::Encoder.OpusEncoderImpl* encoder;
        private Boolean m_isDisposed;

        /// <summary>
        /// Constructor for the Opus encoder.
        /// </summary>
        public OpusEncoder()
            : base()
        {
            global::Encoder.OpusEncoderImpl* memory = (global::Encoder.OpusEncoderImpl*)NativeMethods.New(32u);

            try
            {
                // A null allocation leaves encoder null, and DisposeNative then skips the release.
                encoder = memory != null ? NativeMethods.OpusEncoderImplConstructor(memory) : null;
            }
            catch
            {
                // Frees the raw block when the native constructor throws, then rethrows.
                NativeMethods.Delete(memory);
                throw;
            }

            m_isDisposed = false;
            privateData = null;

            DelegateInvocation.Invoke();
            base.Codec = Codec.AudioCodecOpus;
        }

        ~OpusEncoder()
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
                // The destructor runs before Delete, since the destructor still uses the memory
                // that Delete frees.
                NativeMethods.OpusEncoderImplDestructor(encoder);
                NativeMethods.Delete(encoder);
            }

            encoder = null;
        }

        /// <summary>
        /// Hands the format, application, bitrate and bitrate mode to the engine; INIT_ERROR when the
        /// engine refuses them (a sample rate Opus does not take).
        /// </summary>
        public override AudioEncoderConfiguration Init(AudioEncoderConfiguration configuration)
        {
            // A direct cast, so any configuration that is not an OpusAudioEncoderConfiguration
            // throws InvalidCastException here.
            OpusAudioEncoderConfiguration opus = (OpusAudioEncoderConfiguration)configuration;

            // The application flag is true only for OPUS_APPLICATION_VOIP and the mode flag true
            // only for CBR; every other value of either maps to false.
            configuration.InitializationStatus = encoder->Init(opus.Channels, opus.Samplerate, opus.BitsPerSample,
                opus.Application == OpusApplication.OPUS_APPLICATION_VOIP, opus.Bitrate, opus.BitrateMode == BitrateMode.CBR)
                ? CodecOperationStatus.OK : CodecOperationStatus.INIT_ERROR;

            return configuration;
        }

        /// <summary>
        /// Queues one Opus packet for each whole 20 ms of PCM; the rest waits for the next call.
        /// </summary>
        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            // The lambda reads the encoder field each time Drain calls it.
            return AudioPackets.Drain(inputBuffer, (data, length) => encoder->Encode(data, length), OutputQueue);
        }

        public override MediaBuffer<byte> GetDecoderConfigurationInfo()
        {
            // Always null, so callers get no codec private data from this encoder.
            return null;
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
