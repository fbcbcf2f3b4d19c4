namespace GarriTor.Decoder
{
    public unsafe partial class VC1Decoder
    {
        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return Transform((global::Decoder.IBaseVideoDecoder*)decoder, inputBuffer);
        }

        /// <summary>
        /// Frees the native decoder once; a second call finds it null.
        /// </summary>
        void Cleanup()
        {
            if (decoder != null)
            {
                NativeMethods.Delete(decoder, 152u);
                decoder = null;
            }
        }
    }
}
