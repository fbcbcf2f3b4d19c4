// Stand-in for the native speech encoder and decoder. The encoder codes 16-bit linear PCM for real as
// linear PCM (unchanged), G.711 mu-law and G.711 A-law (the G.711 segment formulae); for its other
// codecs it is a plain stand-in whose coded bytes are the input PCM, and with no codec it yields
// nothing. The decoder is a plain stand-in that gives its input back as the decoded samples. The
// properties are held in the structs.
using System;
using System.Runtime.InteropServices;

namespace Encoder
{
    internal unsafe struct SpeechEncoder
    {
        public enum StreamType
        {
        }

        public enum CodecTypes
        {
            SPEECHCODEC_NONE,
            SPEECHCODEC_PCMMULAW,
            SPEECHCODEC_PCMALAW,
            SPEECHCODEC_GSMAMR,
            SPEECHCODEC_G7222,
            SPEECHCODEC_G722,
            SPEECHCODEC_G726,
            SPEECHCODEC_ILBC,
            SPEECHCODEC_PCM,
            SPEECHCODEC_G1111,
            SPEECHCODEC_G7231,
            SPEECHCODEC_MP3,
            SPEECHCODEC_WAVLAW,
            SPEECHCODEC_MP3PRO,
            SPEECHCODEC_MP2,
            SPEECHCODEC_SPEEX,
        }

        public CodecTypes codec;
        public uint sampleRate, bitsPerSample, channels, maximumInputDataLength, outputBitrate, packetDuration, payloadType;
        public GarriTor.SpeechStreamType streamType;

        /// <summary>
        /// Codes length bytes of PCM at pcm; null when there is nothing to code or no codec is set.
        /// </summary>
        public Network.RawPacket* Encode(byte* pcm, uint length)
        {
            int samples = (int)length / 2;
            byte[] coded;

            if (pcm == null || length == 0 || codec == CodecTypes.SPEECHCODEC_NONE)
                return null;

            if (codec == CodecTypes.SPEECHCODEC_PCMMULAW || codec == CodecTypes.SPEECHCODEC_PCMALAW)
            {
                coded = new byte[samples];
                for (int i = 0; i < samples; i++)
                {
                    short sample = (short)(pcm[2 * i] | pcm[2 * i + 1] << 8);
                    coded[i] = codec == CodecTypes.SPEECHCODEC_PCMMULAW ? MuLaw(sample) : ALaw(sample);
                }
            }
            else
            {
                coded = new byte[length];
                Marshal.Copy(new IntPtr(pcm), coded, 0, coded.Length);
            }

            if (coded.Length == 0)
                return null;

            return Network.RawPacket.Create(coded, 0, (double)length / (sampleRate * channels * bitsPerSample / 8), true);
        }

        /// <summary>
        /// G.711 mu-law: 14-bit magnitude plus bias 33, segment = position of its top bit, four mantissa
        /// bits, all inverted.
        /// </summary>
        static byte MuLaw(short sample)
        {
            int value = sample >> 2;
            int mask = 0xFF;

            if (value < 0)
            {
                value = -value;
                mask = 0x7F;
            }

            value = Math.Min(value, 8159) + 33;
            int segment = 0;
            while (segment < 8 && value > (0x40 << segment) - 1)
                segment++;

            if (segment >= 8)
                return (byte)(0x7F ^ mask);

            return (byte)(((segment << 4) | ((value >> (segment + 1)) & 0x0F)) ^ mask);
        }

        /// <summary>
        /// G.711 A-law: 13-bit magnitude, segment = position of its top bit, four mantissa bits, even
        /// bits inverted (0x55), sign bit set for positive values.
        /// </summary>
        static byte ALaw(short sample)
        {
            int value = sample >> 3;
            int mask = 0xD5;

            if (value < 0)
            {
                value = -value - 1;
                mask = 0x55;
            }

            int segment = 0;
            while (segment < 8 && value > (0x20 << segment) - 1)
                segment++;

            if (segment >= 8)
                return (byte)(0x7F ^ mask);

            return (byte)(((segment << 4) | ((value >> (segment < 2 ? 1 : segment)) & 0x0F)) ^ mask);
        }
    }
}

namespace Decoder
{
    internal unsafe struct SpeechDecoder
    {
        public enum CodecTypes
        {
            CodecTypeAMR,
            CodecTypeAMR_NB,
            CodecTypeAMR_WB,
            CodecTypeAMR_WB_plus,
            CodecTypeAMRWB_E,
            CodecTypeAMRNB_E,
            CodecTypeAMRWBPLUS,
            CodecTypeG722,
            CodecTypeG723,
            CodecTypeG729,
            CodecTypeG729N,
            CodecTypeG726_40,
            CodecTypeG726_32,
            CodecTypeG726_24,
            CodecTypeG726_16,
            CodecTypeEVRCB,
            CodecTypeEVRCB0,
            CodecTypeEVRCB1,
            CodecTypeQCELP,
            CodecTypeGSM_HR,
            CodecTypeiSAC,
            CodecTypeSiren,
        }

        public uint maximumInputDataLength;
        public GarriTor.SpeechStreamType streamType;
        public GarriTor.Decoder.SpeechDecoderCodecSpecificValue codecSpecificValue;

        /// <summary>
        /// Gives the length bytes at data back as the decoded samples; null for no input.
        /// </summary>
        public Network.RawPacket* Decode(byte* data, uint length)
        {
            if (data == null || length == 0)
                return null;

            byte[] decoded = new byte[length];
            Marshal.Copy(new IntPtr(data), decoded, 0, decoded.Length);
            return Network.RawPacket.Create(decoded, 0, 0, true);
        }
    }
}

internal struct InternalSpeechEncoder
{
}

internal static unsafe partial class NativeMethods
{
    // Encoder.SpeechEncoder: a new encoder takes 16-bit mono PCM at 8000 Hz.
    public static Encoder.SpeechEncoder* SpeechEncoderConstructor(Encoder.SpeechEncoder* p)
    {
        p->sampleRate = 8000;
        p->bitsPerSample = 16;
        p->channels = 1;
        return p;
    }

    public static void SpeechEncoderDestructor(Encoder.SpeechEncoder* p)
    {
    }

    /// <summary>
    /// Init succeeds once a codec other than NONE is set.
    /// </summary>
    public static bool SpeechEncoderInit(Encoder.SpeechEncoder* p) { return p->codec != Encoder.SpeechEncoder.CodecTypes.SPEECHCODEC_NONE; }

    public static void SpeechEncoderSetCodec(Encoder.SpeechEncoder* p, Encoder.SpeechEncoder.CodecTypes codec) { p->codec = codec; }

    public static uint SpeechEncoderGetSampleRate(Encoder.SpeechEncoder* p) { return p->sampleRate; }

    public static void SpeechEncoderSetSampleRate(Encoder.SpeechEncoder* p, uint value) { p->sampleRate = value; }

    public static uint SpeechEncoderGetBitsPerSample(Encoder.SpeechEncoder* p) { return p->bitsPerSample; }

    public static void SpeechEncoderSetBitsPerSample(Encoder.SpeechEncoder* p, uint value) { p->bitsPerSample = value; }

    public static uint SpeechEncoderGetChannels(Encoder.SpeechEncoder* p) { return p->channels; }

    public static void SpeechEncoderSetChannels(Encoder.SpeechEncoder* p, uint value) { p->channels = value; }

    public static uint SpeechEncoderGetMaximumInputDataLength(Encoder.SpeechEncoder* p) { return p->maximumInputDataLength; }

    public static void SpeechEncoderSetMaximumInputDataLength(Encoder.SpeechEncoder* p, uint value) { p->maximumInputDataLength = value; }

    public static uint SpeechEncoderGetOutputBitrate(Encoder.SpeechEncoder* p) { return p->outputBitrate; }

    public static void SpeechEncoderSetOutputBitrate(Encoder.SpeechEncoder* p, uint value) { p->outputBitrate = value; }

    public static uint SpeechEncoderGetPacketDuration(Encoder.SpeechEncoder* p) { return p->packetDuration; }

    public static void SpeechEncoderSetPacketDuration(Encoder.SpeechEncoder* p, uint value) { p->packetDuration = value; }

    public static uint SpeechEncoderGetPayloadType(Encoder.SpeechEncoder* p) { return p->payloadType; }

    public static void SpeechEncoderSetPayloadType(Encoder.SpeechEncoder* p, uint value) { p->payloadType = value; }

    public static GarriTor.SpeechStreamType SpeechEncoderGetStreamType(Encoder.SpeechEncoder* p) { return p->streamType; }

    public static void SpeechEncoderSetStreamType(Encoder.SpeechEncoder* p, Encoder.SpeechEncoder.StreamType type) { p->streamType = (GarriTor.SpeechStreamType)type; }

    public static void SpeechEncoderSetStreamType(Encoder.SpeechEncoder* p, GarriTor.SpeechStreamType type) { p->streamType = type; }

    // Decoder.SpeechDecoder.
    public static Decoder.SpeechDecoder* SpeechDecoderConstructor(Decoder.SpeechDecoder* p) { return p; }

    public static void SpeechDecoderDestructor(Decoder.SpeechDecoder* p)
    {
    }

    public static uint SpeechDecoderGetMaximumInputDataLength(Decoder.SpeechDecoder* p) { return p->maximumInputDataLength; }

    public static void SpeechDecoderSetMaximumInputDataLength(Decoder.SpeechDecoder* p, uint value) { p->maximumInputDataLength = value; }

    public static GarriTor.SpeechStreamType SpeechDecoderGetStreamType(Decoder.SpeechDecoder* p) { return p->streamType; }

    public static void SpeechDecoderSetStreamType(Decoder.SpeechDecoder* p, GarriTor.SpeechStreamType type) { p->streamType = type; }

    public static void SpeechDecoderSetCodecSpecificValue(Decoder.SpeechDecoder* p, GarriTor.Decoder.SpeechDecoderCodecSpecificValue value) { p->codecSpecificValue = value; }
}
