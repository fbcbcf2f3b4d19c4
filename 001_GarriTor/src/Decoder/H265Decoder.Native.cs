/*
 * Native helpers for the H.265 decoder. The decoder pointer lives in a separately allocated
 * holder, and deref gives a ref to that slot so it can be both read and assigned. Transform reads
 * the decoder through that slot and passes it to the base Transform, which queues one picture per
 * input. The setters write straight into the native decoder.
 */
namespace GarriTor.Decoder
{
    public partial class H265Decoder
    {
        public override unsafe CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            // The holder must be allocated and its slot filled before the first Transform, because
            // deref reads the pointer from it.
            return Transform((global::Decoder.IBaseVideoDecoder*)deref(pimpl), inputBuffer);
        }

        private static unsafe InternalH265Decoder* newInternalH265Decoder()
        {
            // New returns a raw block of the struct's size, and nothing here initialises it.
            return (InternalH265Decoder*)NativeMethods.New((uint)sizeof(InternalH265Decoder));
        }

        private static unsafe global::Decoder.H265Decoder* newH265DecoderNative()
        {
            return (global::Decoder.H265Decoder*)NativeMethods.New((uint)sizeof(global::Decoder.H265Decoder));
        }

        /// <summary>
        /// The holder's slot for the native decoder.
        /// </summary>
        private static unsafe ref global::Decoder.H265Decoder* deref(InternalH265Decoder* holder)
        {
            // Returning by ref lets a caller store into the slot, as in deref(holder) =
            // newH265DecoderNative().
            return ref holder->decoder;
        }

        /// <summary>
        /// The native decoder owns nothing besides its own block, which delete frees.
        /// </summary>
        private static unsafe void deleteH265DecoderNative(global::Decoder.H265Decoder* decoder)
        {
        }

        private static unsafe void delete(void* p)
        {
            NativeMethods.Delete(p);
        }

        private static unsafe void setWppThreads(global::Decoder.H265Decoder* decoder, int threads)
        {
            decoder->wppThreads = threads;
        }

        private static unsafe void setInternalH265DecoderProperties(global::Decoder.H265Decoder* decoder, byte* nal, uint length)
        {
            // Each call adds one, so after three parameter-set NAL units the count is 3.
            decoder->parameterSets++;
        }
    }
}
