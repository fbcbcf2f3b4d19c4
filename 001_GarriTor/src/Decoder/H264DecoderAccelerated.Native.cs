namespace GarriTor.Decoder
{
    internal unsafe partial class H264DecoderAccelerated
    {
        public override CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return Transform((global::Decoder.IBaseVideoDecoder*)pimpl->decoder, inputBuffer);
        }

        /// <summary>
        /// Frees the native decoder and its holder once; a second call finds the holder null.
        /// </summary>
        private void DisposeUnmanaged()
        {
            if (pimpl != null)
            {
                NativeMethods.Delete(pimpl->decoder, 160u);
                NativeMethods.Delete(pimpl, (uint)sizeof(InternalH264ACC));
                pimpl = null;
            }
        }
    }
}
