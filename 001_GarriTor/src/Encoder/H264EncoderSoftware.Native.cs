namespace GarriTor.Encoder
{
    internal unsafe partial class H264EncoderSoftware
    {
        private bool m_isDisposed;

        /// <summary>
        /// Frees the native encoder and its engine once; a second call finds it null.
        /// </summary>
        private void DisposeUnmanaged()
        {
            if (encoder != null)
            {
                global::Encoder.IBaseVideoEncoder.Destruct(encoder);
                NativeMethods.Delete(encoder, 96u);
                encoder = null;
            }
        }
    }
}
