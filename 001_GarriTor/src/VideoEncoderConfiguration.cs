namespace GarriTor
{
    /// <summary>
    /// What a video encoder is set up with. Init records its result in InitializationStatus.
    /// </summary>
    public class VideoEncoderConfiguration
    {
        public CodecOperationStatus InitializationStatus { get; set; }
    }

    public class H264VideoEncoderConfiguration : VideoEncoderConfiguration
    {
        public H264EncoderMode Mode { get; set; }
    }

    public enum H264EncoderMode
    {
        Software,
        Accelerated
    }
}
