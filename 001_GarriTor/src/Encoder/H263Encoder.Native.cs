namespace GarriTor.Encoder
{
    public partial class H263Encoder
    {
        /// <summary>
        /// Frees the native encoder and its engine once; a second call finds it null.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            if (encoder != null)
            {
                global::Encoder.IBaseVideoEncoder.Destruct(encoder);
                NativeMethods.Delete(encoder, 488u);
                encoder = null;
            }
        }
    }
}
