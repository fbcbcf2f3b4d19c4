namespace GarriTor.Encoder
{
    /// <summary>
    /// Frame creator of the H.264 encoders; they keep none (the field stays null).
    /// </summary>
    internal class H264FrameCreator
    {
    }
}
