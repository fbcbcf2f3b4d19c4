/*
 * Allocates a native MPEG-4 decoder, passes each input through the base Transform, and frees the
 * decoder on disposal.
 */
namespace GarriTor.Decoder
{
    public partial class MPEG4Decoder
    {
        private static unsafe global::Decoder.MPEG4Decoder* newMPEG4Decoder()
        {
            // A raw block of the struct's size; no constructor runs on it here.
            return (global::Decoder.MPEG4Decoder*)NativeMethods.New((uint)sizeof(global::Decoder.MPEG4Decoder));
        }

        public override unsafe CodecOperationStatus Transform(MediaBuffer<byte> inputBuffer)
        {
            // The cast lets the shared base Transform drive this decoder.
            return Transform((global::Decoder.IBaseVideoDecoder*)decoder, inputBuffer);
        }

        /// <summary>
        /// Frees the native decoder once; a second call finds it null.
        /// </summary>
        private unsafe void disposeInternal()
        {
            if (decoder != null)
            {
                NativeMethods.Delete(decoder);
                decoder = null;
            }
        }
    }
}
