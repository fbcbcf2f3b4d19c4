/*
 * Connects the WMA Pro encoder to its native engine: Init passes the PCM format, Transform hands
 * each input buffer to AudioPackets.Drain with the engine's Encode as the callback and OutputQueue
 * as the destination, and DisposeNative releases the engine.
 */
namespace GarriTor.Encoder
{
    public unsafe partial class WMAProEncoder
    {
        /// <summary>
        /// Hands the PCM format to the engine; INIT_ERROR when it refuses it.
        /// </summary>
        public override AudioEncoderConfiguration Init(AudioEncoderConfiguration configuration)
        {
            configuration.InitializationStatus = encoder->Init(configuration.Channels, configuration.Samplerate, configuration.BitsPerSample)
                ? CodecOperationStatus.OK : CodecOperationStatus.INIT_ERROR;

            return configuration;
        }

        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return AudioPackets.Drain(inputBuffer, (data, length) => encoder->Encode(data, length), OutputQueue);
        }

        private void DisposeNative()
        {
            if (encoder != null)
            {
                encoder->Dispose();
                NativeMethods.Delete(encoder, 52u);
            }

            // Cleared on every call, so a second call finds nothing to free.
            encoder = null;
        }
    }
}
