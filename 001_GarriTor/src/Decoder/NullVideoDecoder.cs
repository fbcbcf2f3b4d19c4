namespace GarriTor.Decoder
{
    /// <summary>
    /// The pass-through decoder for raw pictures and unknown codecs: each input is queued as it
    /// is.
    /// </summary>
    public class NullVideoDecoder : AVideoDecoderBase
    {
        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            OutputQueue.Add(inputBuffer);
            return CodecOperationStatus.OK;
        }
    }
}
