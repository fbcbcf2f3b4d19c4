namespace GarriTor
{
    /// <summary>
    /// Settings of an audio encoder: the format of its PCM input. Init reports its outcome in
    /// InitializationStatus.
    /// </summary>
    public class AudioEncoderConfiguration
    {
        public int Channels { get; set; }

        public int Samplerate { get; set; }

        public int BitsPerSample { get; set; }

        public CodecOperationStatus InitializationStatus { get; set; }
    }

    public class OpusAudioEncoderConfiguration : AudioEncoderConfiguration
    {
        public OpusApplication Application { get; set; }

        public BitrateMode BitrateMode { get; set; }

        /// <summary>
        /// Bits per second; 0 leaves the choice to the encoder.
        /// </summary>
        public int Bitrate { get; set; }
    }

    public enum OpusApplication
    {
        OPUS_APPLICATION_VOIP,
    }

    public enum BitrateMode
    {
        CBR,
    }
}
