namespace GarriTor.Encoder
{
    /// <summary>
    /// Picture transform of the H.265 decoder; the stand-in engine needs none.
    /// </summary>
    internal class H265Transform
    {
    }
}
