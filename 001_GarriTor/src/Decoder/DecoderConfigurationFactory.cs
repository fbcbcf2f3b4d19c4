namespace GarriTor.Decoder
{
    /// <summary>
    /// Builds the decoder configuration for a track: the H.264 and H.265 kinds for those codecs,
    /// the plain one for every other.
    /// </summary>
    public static class DecoderConfigurationFactory
    {
        public static VideoDecoderConfiguration CreateVideoConfiguration(TrackInfo info)
        {
            switch (info.Codec)
            {
                case Codec.H264:
                    return new H264VideoDecoderConfiguration();
                case Codec.H265:
                    return new H265VideoDecoderConfiguration();
                default:
                    return new VideoDecoderConfiguration();
            }
        }
    }
}
