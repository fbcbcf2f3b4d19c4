using GarriTor.Container.MP4;

namespace GarriTor
{
    /// <summary>
    /// What a video decoder is set up with. Init records its result in InitializationStatus.
    /// </summary>
    public class VideoDecoderConfiguration
    {
        public CodecOperationStatus InitializationStatus { get; set; }
        public StreamSources VideoSource { get; set; }
        public Encapsulation Encapsulation { get; set; }
        /// <summary>
        /// The codec's out-of-band setup (for H.265 the hvcC record); null when there is none.
        /// </summary>
        public DecoderSpecificData DecoderSpecificData { get; set; }
    }

    public class H264VideoDecoderConfiguration : VideoDecoderConfiguration
    {
        public bool HardwareAccelerated { get; set; }
    }

    public class H265VideoDecoderConfiguration : VideoDecoderConfiguration
    {
        public int WppWorkerThreads { get; set; }
    }

    public enum StreamSources
    {
        Stream
    }

    public enum Encapsulation
    {
        Annex_B
    }
}
