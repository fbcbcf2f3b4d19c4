namespace GarriTor.Decoder
{
    public unsafe partial class SpeechDecoder
    {
        /// <summary>
        /// Decodes count bytes from offset in array; null when the decoder yields nothing.
        /// </summary>
        public virtual byte[] Decode(byte[] array, int offset, int count)
        {
            fixed (byte* data = array)
            {
                return AudioPackets.Take(decoder->Decode(data + offset, (uint)count));
            }
        }
    }
}
