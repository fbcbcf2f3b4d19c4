/*
 * Picks an encoder for a Codec value. The switch returns a new encoder for the few codecs that
 * have their own class. Every other value, whether listed with break or not listed at all, falls
 * out of the switch to a speech-codec check that wraps a new SpeechEncoder, and anything left
 * yields null. Each call returns a new instance.
 */
using GarriTor.Helpers;
using System.Text;

namespace GarriTor.Encoder
{
    /// <summary>
    /// Factory for creating of audio encoders.
    /// </summary>
    public class AudioEncoderFactory
    {
        /// <summary>
        /// Creates the encoder for the given codec, or null if there is none.
        /// </summary>
        public static IAudioEncoderBase CreateEncoder(Codec codec)
        {
            // The cases that end in break return nothing here; they only fall through to the
            // speech check below.
            switch (codec)
            {
                case Codec.AudioCodecWMAVoice:
                    break;
                case Codec.AudioCodecWMAStandard:
                    // Standard and Pro both get a WMAProEncoder, whose constructor sets its Codec
                    // to AudioCodecWMAPro in either case.
                    return new Encoder.WMAProEncoder();
                case Codec.AudioCodecWMAPro:
                    return new Encoder.WMAProEncoder();
                case Codec.AudioCodecWMALossless:
                    break;
                case Codec.AudioCodecFLAC:
                    break;
                case Codec.AudioCodecMLP:
                    break;
                case Codec.AudioCodecAC3:
                case Codec.AudioCodecEAC3:
                    break;
                case Codec.AudioCodecTrueHD:
                    break;
                case Codec.AudioCodecALAC:
                    break;
                case Codec.AudioCodecATRAC:
                    break;
                case Codec.AudioCodecAAC_LC:
                    return new Encoder.AACEncoder();
                case Codec.AudioCodecAAC_LTP:
                case Codec.AudioCodecAAC_WB:
                case Codec.AudioCodecAAC_Scale:
                case Codec.AudioCodecHE_AAC:
                case Codec.AudioCodecHE_AAC_PlusV2:
                    break;
                case Codec.AudioCodecMP3:
                    return new Encoder.MP3Encoder();
                case Codec.AudioCodecDTSHighRes:
                case Codec.AudioCodecDTSMasterAudio:
                case Codec.AudioCodecDTSCore:
				case Codec.AudioCodecLBR:
                case Codec.AudioCodecDTSHDExss:
                case Codec.AudioCodecDTSHDExssX:
                case Codec.AudioCodecDTSHDExssXll:
                    break;
                case Codec.AudioCodecWAV:
                case Codec.AudioCodecFLT:
                case Codec.AudioCodecPCMSigned:
					break;
				case Codec.AudioCodecOgg:
                    break;
                case Codec.AudioCodecVorbis:
                    return new Encoder.VorbisEncoder();
                case Codec.AudioCodecOpus:
                    return new Encoder.OpusEncoder();
            }

			// Reached by every codec the switch did not return for, so each speech codec ends up
			// here.
			if (CodecHelper.IsSpeechCodec(codec))
			{
                return new SpeechAudioEncoder(new SpeechEncoder(), codec, 0);
			}

			// Null, not an exception, signals a codec with no encoder, so callers must check for
			// it.
			return null;
        }

        /// <summary>
        /// Private so the class is used only through its static method.
        /// </summary>
        private AudioEncoderFactory()
        {
        }
    }
}
