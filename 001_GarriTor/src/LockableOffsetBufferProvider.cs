namespace GarriTor
{
    #pragma warning disable 1591

    /// <summary>
    /// Supplies the buffers a video decoder writes into; the decoders only pass it on.
    /// </summary>
    public class LockableOffsetBufferProvider<T>
    {
    }
}
