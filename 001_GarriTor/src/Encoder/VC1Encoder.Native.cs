namespace GarriTor.Encoder
{
    public unsafe partial class VC1Encoder
    {
        /// <summary>
        /// Pictures come in as RGB; the stand-in engine codes the bytes whatever their layout.
        /// </summary>
        bool useRGB;

        /// <summary>
        /// Frees the native encoder and its engine once; a second call finds it null.
        /// </summary>
        void Cleanup()
        {
            if (encoder != null)
            {
                global::Encoder.IBaseVideoEncoder.Destruct(encoder);
                NativeMethods.Delete(encoder, 160u);
                encoder = null;
            }
        }
    }
}
