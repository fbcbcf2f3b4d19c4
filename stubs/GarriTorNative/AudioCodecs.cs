// Stand-in for the native audio codec engines other than Opus (MP3, WMA, AAC, DTS, Vorbis): plain
// stand-ins. A coded packet is the input PCM (a decoder's output is its input), and each packet's times
// follow from the bytes handed on before it and the configured format. The MP3 engine cuts MPEG audio
// frames of 1152 samples and keeps the rest for the next call; the others hand on each input whole.
// The Vorbis encoder builds its three header packets (identification, comment, setup) from its format,
// and the Vorbis decoder takes its format from them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Audio
{
    /// <summary>
    /// The engine of a stand-in codec struct, reached through the struct's first field.
    /// </summary>
    internal class PcmEngine
    {
        private readonly List<byte> pending = new List<byte>();
        private long position;
        protected int frameSamples;
        // Set for a decoder: its output, not its input, is the PCM the times count.
        protected bool decodes;
        public int Channels, SampleRate, BitsPerSample;

        public PcmEngine(int frameSamples)
        {
            this.frameSamples = frameSamples;
        }

        public int BytesPerSecond { get { return Channels * SampleRate * BitsPerSample / 8; } }

        public static T Of<T>(IntPtr engine) where T : PcmEngine
        {
            return NativeHandle.Get<T>(engine);
        }

        public bool Init(int channels, int sampleRate, int bitsPerSample)
        {
            Channels = channels;
            SampleRate = sampleRate;
            BitsPerSample = bitsPerSample;
            return channels > 0 && sampleRate > 0 && bitsPerSample > 0;
        }

        /// <summary>
        /// Takes length bytes at data (null asks for what is still held) and gives the next packet, or
        /// null when none is due.
        /// </summary>
        public unsafe Network.RawPacket* Process(byte* data, uint length)
        {
            if (data != null && length > 0)
            {
                byte[] input = new byte[length];
                Marshal.Copy(new IntPtr(data), input, 0, input.Length);
                pending.AddRange(input);
            }

            int size = frameSamples > 0 ? frameSamples * Channels * BitsPerSample / 8 : pending.Count;
            if (size == 0 || pending.Count < size)
                return null;

            byte[] packet = pending.GetRange(0, size).ToArray();
            pending.RemoveRange(0, size);
            byte[] output = Code(packet);
            int pcmBytes = decodes ? output.Length : packet.Length;
            double pts = (double)position / BytesPerSecond;
            position += pcmBytes;
            return Network.RawPacket.Create(output, pts, (double)pcmBytes / BytesPerSecond, true);
        }

        protected virtual byte[] Code(byte[] packet)
        {
            return packet;
        }
    }

    /// <summary>
    /// The three Vorbis header packets of the stand-in: the identification header as the Vorbis
    /// specification lays it out (channels, rate, nominal bitrate), a comment header with the vendor,
    /// and a setup header that carries the bits per sample instead of codebooks.
    /// </summary>
    internal static class VorbisHeaders
    {
        public static byte[][] Build(int channels, int sampleRate, int bitsPerSample)
        {
            byte[] vendor = Encoding.ASCII.GetBytes("GarriTor stand-in");
            return new[]
            {
                Packet(1, BitConverter.GetBytes(0), new[] { (byte)channels }, BitConverter.GetBytes(sampleRate), BitConverter.GetBytes(0),
                    BitConverter.GetBytes(channels * sampleRate * bitsPerSample), BitConverter.GetBytes(0), new byte[] { 0xB8, 1 }),
                Packet(3, BitConverter.GetBytes(vendor.Length), vendor, BitConverter.GetBytes(0), new byte[] { 1 }),
                Packet(5, new[] { (byte)bitsPerSample, (byte)1 }),
            };
        }

        private static byte[] Packet(byte type, params byte[][] fields)
        {
            return new[] { type }.Concat(Encoding.ASCII.GetBytes("vorbis")).Concat(fields.SelectMany(f => f)).ToArray();
        }
    }
}

namespace Encoder
{
    internal unsafe struct MPEGAEncoder
    {
        public IntPtr engine;

        public bool Init(int channels, int sampleRate, int bitsPerSample) { return Audio.PcmEngine.Of<Audio.PcmEngine>(engine).Init(channels, sampleRate, bitsPerSample); }

        public void Dispose() { NativeHandle.Free(ref engine); }
    }

    internal unsafe struct WMAEncoder
    {
        public IntPtr engine;

        public bool Init(int channels, int sampleRate, int bitsPerSample) { return Audio.PcmEngine.Of<Audio.PcmEngine>(engine).Init(channels, sampleRate, bitsPerSample); }

        public Network.RawPacket* Encode(byte* pcm, uint length) { return Audio.PcmEngine.Of<Audio.PcmEngine>(engine).Process(pcm, length); }

        public void Dispose() { NativeHandle.Free(ref engine); }
    }

    internal unsafe struct AACEncoder
    {
        public IntPtr engine;

        public AACEncoder* Construct()
        {
            engine = NativeHandle.Alloc(new Audio.PcmEngine(0));
            fixed (AACEncoder* self = &this) return self;
        }

        public bool Init(int channels, int sampleRate, int bitsPerSample) { return Audio.PcmEngine.Of<Audio.PcmEngine>(engine).Init(channels, sampleRate, bitsPerSample); }

        public Network.RawPacket* Encode(byte* pcm, uint length) { return Audio.PcmEngine.Of<Audio.PcmEngine>(engine).Process(pcm, length); }

        public void Dispose() { NativeHandle.Free(ref engine); }
    }

    internal unsafe struct VorbisCodecPrivate
    {
        public int HeaderLength, CommentLength, CodeBookLength;
        public byte* header, comment, codebook;
    }

    internal unsafe struct VorbisEncoder
    {
        public IntPtr engine;
        // The VorbisCodecPrivate below, once Init has built the headers.
        public void* v;
        VorbisCodecPrivate codecPrivate;
        fixed byte headers[256];

        public bool Init(int channels, int sampleRate, int bitsPerSample)
        {
            if (!Audio.PcmEngine.Of<Audio.PcmEngine>(engine).Init(channels, sampleRate, bitsPerSample))
                return false;

            byte[][] packets = Audio.VorbisHeaders.Build(channels, sampleRate, bitsPerSample);
            fixed (VorbisEncoder* self = &this)
            {
                byte* at = self->headers;
                Marshal.Copy(packets[0], 0, new IntPtr(self->codecPrivate.header = at), self->codecPrivate.HeaderLength = packets[0].Length);
                Marshal.Copy(packets[1], 0, new IntPtr(self->codecPrivate.comment = at += packets[0].Length), self->codecPrivate.CommentLength = packets[1].Length);
                Marshal.Copy(packets[2], 0, new IntPtr(self->codecPrivate.codebook = at + packets[1].Length), self->codecPrivate.CodeBookLength = packets[2].Length);
                v = &self->codecPrivate;
            }
            return true;
        }

        public Network.RawPacket* Encode(byte* pcm, uint length) { return Audio.PcmEngine.Of<Audio.PcmEngine>(engine).Process(pcm, length); }
    }
}

namespace Decoder
{
    internal unsafe struct DTSDecoderImpl
    {
        public IntPtr engine;

        public bool Init(int channels, int sampleRate, int bitsPerSample) { return Audio.PcmEngine.Of<Audio.PcmEngine>(engine).Init(channels, sampleRate, bitsPerSample); }

        public Network.RawPacket* Decode(byte* data, uint length) { return Audio.PcmEngine.Of<Audio.PcmEngine>(engine).Process(data, length); }

        public void Dispose() { NativeHandle.Free(ref engine); }
    }

    internal unsafe struct VorbisDecoder
    {
        public IntPtr engine;

        /// <summary>
        /// Takes the format from the identification header (channels at 11, rate at 12) and the setup
        /// header (bits per sample at 7); false when they are not Vorbis headers.
        /// </summary>
        public bool Init(byte* header, uint headerLength, byte* comment, uint commentLength, byte* codeBook, uint codeBookLength)
        {
            bool vorbis = headerLength >= 30 && header[0] == 1 && codeBookLength >= 8 && codeBook[0] == 5;
            return vorbis && Audio.PcmEngine.Of<Audio.PcmEngine>(engine).Init(header[11], *(int*)(header + 12), codeBook[7]);
        }

        public Network.RawPacket* Decode(byte* data, uint length) { return Audio.PcmEngine.Of<Audio.PcmEngine>(engine).Process(data, length); }
    }
}

internal static unsafe partial class NativeMethods
{
    public static Encoder.MPEGAEncoder* MPEGAEncoderConstructor(Encoder.MPEGAEncoder* p)
    {
        p->engine = NativeHandle.Alloc(new Audio.PcmEngine(1152));
        return p;
    }

    public static Network.RawPacket* MPEGAEncoderEncode(Encoder.MPEGAEncoder* p, byte* pcm, uint length)
    {
        return Audio.PcmEngine.Of<Audio.PcmEngine>(p->engine).Process(pcm, length);
    }

    public static Encoder.WMAEncoder* WMAEncoderConstructor(Encoder.WMAEncoder* p)
    {
        p->engine = NativeHandle.Alloc(new Audio.PcmEngine(0));
        return p;
    }

    public static Encoder.VorbisEncoder* VorbisEncoderConstructor(Encoder.VorbisEncoder* p)
    {
        p->engine = NativeHandle.Alloc(new Audio.PcmEngine(0));
        return p;
    }

    public static void VorbisEncoderDestructor(Encoder.VorbisEncoder* p)
    {
        NativeHandle.Free(ref p->engine);
    }

    public static Decoder.DTSDecoderImpl* DTSDecoderImplConstructor(Decoder.DTSDecoderImpl* p)
    {
        p->engine = NativeHandle.Alloc(new Audio.PcmEngine(0));
        return p;
    }

    public static Decoder.VorbisDecoder* VorbisDecoderConstructor(Decoder.VorbisDecoder* p)
    {
        p->engine = NativeHandle.Alloc(new Audio.PcmEngine(0));
        return p;
    }

    public static void VorbisDecoderDestructor(Decoder.VorbisDecoder* p)
    {
        NativeHandle.Free(ref p->engine);
    }
}
