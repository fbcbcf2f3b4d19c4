namespace GarriTor.Helpers
{
    #pragma warning disable 1591

    public static class CodecHelper
    {
        /// <summary>
        /// True for the codecs from SpeechCodecPCMMULAW to SpeechCodecSiren, which the speech
        /// encoder handles.
        /// </summary>
        public static bool IsSpeechCodec(Codec codec)
        {
            return codec >= Codec.SpeechCodecPCMMULAW && codec <= Codec.SpeechCodecSiren;
        }
    }
}
