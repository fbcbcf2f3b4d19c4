/*
 * Connects the MP3 encoder to its native engine: Init passes channels, sample rate and bits per
 * sample to the engine, and DisposeNative disposes and frees it.
 */
namespace GarriTor.Encoder
{
    public unsafe partial class MP3Encoder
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

        private void DisposeNative()
        {
            if (encoder != null)
            {
                encoder->Dispose();
                NativeMethods.Delete(encoder, 448u);
            }

            // Set to null even when it already was, so later calls skip the release.
            encoder = null;
        }
    }
}
