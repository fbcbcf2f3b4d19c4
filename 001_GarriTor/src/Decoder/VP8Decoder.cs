/*
 * Owns one native decoder, built in the constructor, and feeds each frame to it through the base
 * Transform. Dispose(bool) frees it whether called from Dispose or from the finalizer. Only an
 * explicit Dispose also runs the base Dispose.
 */
using System;

namespace GarriTor.Decoder
{
    /// <summary>
    /// VP8 decoder over the native VP8/VP9 engine, which takes one frame per Transform.
    /// </summary>
    public class VP8Decoder : AVideoDecoderBase
    {
        private unsafe global::Decoder.VP8Decoder* decoder;

        public unsafe VP8Decoder()
        {
            // Construct runs on a freshly allocated block of the struct's size, and the pointer it
            // returns is the one kept.
            decoder = global::Decoder.VP8Decoder.Construct((global::Decoder.VP8Decoder*)NativeMethods.New((uint)sizeof(global::Decoder.VP8Decoder)));
        }

        ~VP8Decoder()
        {
            Dispose(false);
        }

        public override unsafe CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            return Transform((global::Decoder.IBaseVideoDecoder*)decoder, inputBuffer);
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (decoder != null)
            {
                NativeMethods.Delete(decoder);
                // Once the pointer is null, a later Dispose or finalizer run skips the delete.
                decoder = null;
            }
            if (disposing)
            {
                base.Dispose();
            }
        }

        public sealed override void Dispose()
        {
            Dispose(true);
            // The block is already freed, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }
    }
}
