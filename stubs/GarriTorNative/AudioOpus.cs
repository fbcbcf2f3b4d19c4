// Stand-in for the native Opus encoder and decoder: handed on to the NuGet package Concentus. The encoder
// codes each whole 20 ms of 16-bit PCM into one packet and keeps the rest for the next call; the decoder
// gives the 16-bit PCM of each packet. Times follow from the PCM bytes, as in the other audio stand-ins.
using System;
using Concentus;
using Concentus.Enums;

namespace Audio
{
    internal sealed class OpusEncoderEngine : PcmEngine
    {
        private IOpusEncoder opus;

        public OpusEncoderEngine()
            : base(0)
        {
        }

        /// <summary>
        /// False for settings Concentus refuses (a sample rate other than 8, 12, 16, 24 or 48 kHz).
        /// </summary>
        public bool Init(int channels, int sampleRate, int bitsPerSample, bool voip, int bitrate, bool constantBitrate)
        {
            try
            {
                opus = OpusCodecFactory.CreateEncoder(sampleRate, channels, voip ? OpusApplication.OPUS_APPLICATION_VOIP : OpusApplication.OPUS_APPLICATION_AUDIO);
                if (bitrate > 0)
                    opus.Bitrate = bitrate;
                opus.UseVBR = !constantBitrate;
            }
            catch (ArgumentException)
            {
                return false;
            }

            frameSamples = sampleRate / 50;
            return Init(channels, sampleRate, bitsPerSample);
        }

        protected override byte[] Code(byte[] packet)
        {
            short[] pcm = new short[packet.Length / 2];
            Buffer.BlockCopy(packet, 0, pcm, 0, packet.Length);
            byte[] coded = new byte[1275];
            Array.Resize(ref coded, opus.Encode(pcm, frameSamples, coded, coded.Length));
            return coded;
        }
    }

    internal sealed class OpusDecoderEngine : PcmEngine
    {
        public IOpusDecoder opus;

        public OpusDecoderEngine()
            : base(0)
        {
            decodes = true;
        }

        public bool Init(int channels, int sampleRate)
        {
            try
            {
                opus = OpusCodecFactory.CreateDecoder(sampleRate, channels);
            }
            catch (ArgumentException)
            {
                return false;
            }

            return Init(channels, sampleRate, 16);
        }

        protected override byte[] Code(byte[] packet)
        {
            // Room for the longest Opus packet, 120 ms.
            short[] pcm = new short[SampleRate * 120 / 1000 * Channels];
            int samples = opus.Decode(packet, pcm, pcm.Length / Channels, false);
            byte[] output = new byte[samples * Channels * 2];
            Buffer.BlockCopy(pcm, 0, output, 0, output.Length);
            return output;
        }
    }
}

namespace Encoder
{
    internal unsafe struct OpusEncoderImpl
    {
        public IntPtr engine;

        public bool Init(int channels, int sampleRate, int bitsPerSample, bool voip, int bitrate, bool constantBitrate)
        {
            return Audio.PcmEngine.Of<Audio.OpusEncoderEngine>(engine).Init(channels, sampleRate, bitsPerSample, voip, bitrate, constantBitrate);
        }

        public Network.RawPacket* Encode(byte* pcm, uint length) { return Audio.PcmEngine.Of<Audio.OpusEncoderEngine>(engine).Process(pcm, length); }
    }
}

namespace Decoder
{
    internal unsafe struct OpusDecoderImpl
    {
        public IntPtr engine;

        public bool Init(int channels, int sampleRate) { return Audio.PcmEngine.Of<Audio.OpusDecoderEngine>(engine).Init(channels, sampleRate); }

        public Network.RawPacket* Decode(byte* data, uint length) { return Audio.PcmEngine.Of<Audio.OpusDecoderEngine>(engine).Process(data, length); }
    }
}

internal static unsafe partial class NativeMethods
{
    public static Encoder.OpusEncoderImpl* OpusEncoderImplConstructor(Encoder.OpusEncoderImpl* p)
    {
        p->engine = NativeHandle.Alloc(new Audio.OpusEncoderEngine());
        return p;
    }

    public static void OpusEncoderImplDestructor(Encoder.OpusEncoderImpl* p)
    {
        NativeHandle.Free(ref p->engine);
    }

    public static Decoder.OpusDecoderImpl* OpusDecoderImplConstructor(Decoder.OpusDecoderImpl* p)
    {
        p->engine = NativeHandle.Alloc(new Audio.OpusDecoderEngine());
        return p;
    }

    public static void OpusDecoderImplDestructor(Decoder.OpusDecoderImpl* p)
    {
        NativeHandle.Free(ref p->engine);
    }

    /// <summary>
    /// The pitch of the last decoded frame, in samples at 48 kHz (0 before any voiced frame).
    /// </summary>
    public static int OpusDecoderImplGetPitch(Decoder.OpusDecoderImpl* p)
    {
        return Audio.PcmEngine.Of<Audio.OpusDecoderEngine>(p->engine).opus.Pitch;
    }
}
