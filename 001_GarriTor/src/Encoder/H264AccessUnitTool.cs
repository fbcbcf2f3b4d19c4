namespace GarriTor.Encoder
{
    /// <summary>
    /// Access-unit helper of the accelerated H.264 decoder; the stand-in engine takes whole access
    /// units, so it has nothing to do.
    /// </summary>
    internal class H264AccessUnitTool
    {
    }
}
