namespace GarriTor.Decoder
{
    public partial class H263Decoder
    {
        public override unsafe CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return Transform((global::Decoder.IBaseVideoDecoder*)decoder, inputBuffer);
        }

        /// <summary>
        /// Frees the native decoder once; a second call finds it null.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            if (decoder != null)
            {
                NativeMethods.Delete(decoder, 152u);
                decoder = null;
            }
        }
    }
}
