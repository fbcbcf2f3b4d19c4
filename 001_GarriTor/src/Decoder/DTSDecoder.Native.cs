/*
 * Drives a native audio decoder. Init hands it the output format, and each Transform queues every
 * PCM packet it yields into OutputQueue. DisposeNative frees it.
 */
namespace GarriTor.Decoder
{
    public unsafe partial class DTSDecoder
    {
        /// <summary>
        /// Hands the output format to the engine; INIT_ERROR when it refuses it.
        /// </summary>
        public override AudioDecoderConfiguration Init(AudioDecoderConfiguration configuration)
        {
            this.configuration = configuration;
            configuration.InitializationStatus = decoder->Init(configuration.Channels, configuration.Samplerate, configuration.BitsPerSample)
                ? CodecOperationStatus.OK : CodecOperationStatus.INIT_ERROR;

            return configuration;
        }

        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            // Drain calls this first with the input and then with null and 0 until it returns
            // null, so packets the engine still holds are queued too.
            return AudioPackets.Drain(inputBuffer, (data, length) => decoder->Decode(data, length), OutputQueue);
        }

        private void DisposeNative()
        {
            if (decoder != null)
            {
                // The engine's own Dispose runs before its block is deleted, while the pointer is
                // still valid.
                decoder->Dispose();
                NativeMethods.Delete(decoder);
            }

            // With the field null, a second DisposeNative skips both calls.
            decoder = null;
        }
    }
}
