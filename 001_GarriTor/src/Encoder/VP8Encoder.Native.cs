namespace GarriTor.Encoder
{
    public partial class VP8Encoder
    {
        /// <summary>
        /// Frees the native encoder and its engine once; a second call finds it null.
        /// </summary>
        private unsafe void DisposeNativeObjects()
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
