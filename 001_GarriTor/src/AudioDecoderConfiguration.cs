namespace GarriTor
{
    /// <summary>
    /// Settings of an audio decoder; Init reports its outcome in InitializationStatus.
    /// </summary>
    public class AudioDecoderConfiguration
    {
        public int Channels { get; set; }

        public int Samplerate { get; set; }

        public int BitsPerSample { get; set; }

        /// <summary>
        /// The codec private data, for codecs whose decoder needs it (the Vorbis headers).
        /// </summary>
        public MediaBuffer<byte> DecoderSpecificData { get; set; }

        public CodecOperationStatus InitializationStatus { get; set; }
    }

    /// <summary>
    /// Opus decoder settings, taken from those of the encoder that made the stream.
    /// </summary>
    public class OpusAudioDecoderConfiguration : AudioDecoderConfiguration
    {
        public OpusAudioDecoderConfiguration(OpusAudioEncoderConfiguration configuration)
        {
            Channels = configuration.Channels;
            Samplerate = configuration.Samplerate;
            BitsPerSample = configuration.BitsPerSample;
        }
    }
}
