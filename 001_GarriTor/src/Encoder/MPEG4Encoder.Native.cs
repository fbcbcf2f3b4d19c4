namespace GarriTor.Encoder
{
    public partial class MPEG4Encoder
    {
        private static unsafe global::Encoder.MPEG4Encoder* newMPEG4Encoder()
        {
            return global::Encoder.IBaseVideoEncoder.Construct((global::Encoder.MPEG4Encoder*)NativeMethods.New((uint)sizeof(global::Encoder.MPEG4Encoder)));
        }

        /// <summary>
        /// Frees the native encoder and its engine once; a second call finds it null.
        /// </summary>
        private unsafe void disposeInternal()
        {
            if (encoder != null)
            {
                global::Encoder.IBaseVideoEncoder.Destruct(encoder);
                NativeMethods.Delete(encoder);
                encoder = null;
            }
        }
    }
}
