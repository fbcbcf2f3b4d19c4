namespace GarriTor.Encoder
{
    public partial class SpeechEncoder
    {
        ~SpeechEncoder()
        {
            this.Dispose(false);
        }

        /// <summary>Encodes count bytes of PCM from offset in array.</summary>
        /// <returns>The coded bytes, or null when the encoder yields none.</returns>
        public virtual unsafe byte[] EncodeToBuffer(byte[] array, int offset, int count)
        {
            fixed (byte* data = array)
            {
                return AudioPackets.Take(this.encoder->Encode(data + offset, (uint)count));
            }
        }
    }
}
