namespace GarriTor.Container.MP4
{
    /// <summary>
    /// A codec's decoder configuration as carried by the container (for H.265 the hvcC record).
    /// </summary>
    public class DecoderSpecificData
    {
        private readonly byte[] data;

        public DecoderSpecificData(byte[] data)
        {
            this.data = data;
        }

        /// <summary>
        /// The record itself; Parsed is the only form kept.
        /// </summary>
        public OffsetBuffer<byte> ToBinaryRepresentation(DecoderSpecificDataOutputType outputType)
        {
            return new OffsetBuffer<byte>(data);
        }
    }

    public enum DecoderSpecificDataOutputType
    {
        Parsed
    }
}
