/*
 * Allocates and frees the native H.265 encoder kept behind a holder: newInternalH265Encoder
 * reserves the holder, newH265EncoderNative allocates and constructs the engine, and
 * disposeInternal tears both down.
 */
namespace GarriTor.Encoder
{
    public partial class H265Encoder
    {
        private static unsafe InternalH265Encoder* newInternalH265Encoder()
        {
            // Only memory is reserved here; no constructor runs on the holder, unlike the engine.
            return (InternalH265Encoder*)NativeMethods.New((uint)sizeof(InternalH265Encoder));
        }

        private static unsafe global::Encoder.H265Encoder* newH265EncoderNative()
        {
            return global::Encoder.IBaseVideoEncoder.Construct((global::Encoder.H265Encoder*)NativeMethods.New((uint)sizeof(global::Encoder.H265Encoder)));
        }

        /// <summary>
        /// Frees the native encoder, its engine and the holder once; a second call finds the
        /// holder null.
        /// </summary>
        private unsafe void disposeInternal()
        {
            if (impl != null)
            {
                // A holder without an engine is still freed below.
                if (impl->encoder != null)
                {
                    global::Encoder.IBaseVideoEncoder.Destruct(impl->encoder);
                    NativeMethods.Delete(impl->encoder);
                }
                NativeMethods.Delete(impl);
                impl = null;
            }
        }
    }
}
