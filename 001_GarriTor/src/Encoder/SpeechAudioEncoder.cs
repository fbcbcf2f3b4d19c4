namespace GarriTor.Encoder
{
    /// <summary>
    /// An audio encoder over a speech encoder, for the speech codecs of AudioEncoderFactory.
    /// </summary>
    public class SpeechAudioEncoder : AAudioEncoderBase
    {
        private SpeechEncoder encoder;
        private int bitrate;

        /// <param name="bitrate">Output bits per second; 0 keeps the speech encoder's own.</param>
        public SpeechAudioEncoder(SpeechEncoder encoder, Codec codec, int bitrate)
        {
            this.encoder = encoder;
            this.bitrate = bitrate;
            Codec = codec;
        }

        /// <summary>
        /// Sets the codec and the input format on the speech encoder and initialises it.
        /// </summary>
        public override AudioEncoderConfiguration Init(AudioEncoderConfiguration configuration)
        {
            encoder.SetCodec(Codec);
            encoder.InputChannels = configuration.Channels;
            encoder.InputSampleRate = configuration.Samplerate;
            encoder.InputBitsPerSample = configuration.BitsPerSample;

            if (bitrate != 0)
                encoder.OutputBitrate = bitrate;

            configuration.InitializationStatus = encoder.Init() ? CodecOperationStatus.OK : CodecOperationStatus.INIT_ERROR;
            return configuration;
        }

        /// <summary>
        /// Queues the coded buffer, which keeps the input's times; Error when the encoder yields none.
        /// </summary>
        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            stopWatch.Restart();
            MediaBuffer<byte> outputBuffer = encoder.EncodeToBuffer(inputBuffer);

            if (outputBuffer == null)
                return CodecOperationStatus.Error;

            outputBuffer.ProcessingTime = stopWatch.Elapsed;
            OutputQueue.Add(outputBuffer);
            return CodecOperationStatus.Success;
        }

        public override void Dispose()
        {
            encoder.Dispose();
        }
    }
}
