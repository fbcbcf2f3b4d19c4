// Stand-in for the native video decoders (H.263, MPEG-4, H.264 software and accelerated, H.265, VC-1,
// VP8/VP9, AV1): each returns the access unit it is given as one output buffer, so what an encoder
// stand-in made decodes back to its input picture. They hold no state but the H.265 settings.
using System;
using System.Runtime.InteropServices;

namespace Decoder
{
    /// <summary>
    /// The common view of every native video decoder: the managed decoders cast their native
    /// pointer to it.
    /// </summary>
    internal unsafe struct IBaseVideoDecoder
    {
        /// <summary>
        /// Decodes one access unit into a packet from the allocator, which the caller frees.
        /// </summary>
        public Network.RawPacket* Decode(byte* data, uint length)
        {
            var picture = new byte[length];
            Marshal.Copy(new IntPtr(data), picture, 0, picture.Length);
            return Network.RawPacket.Create(picture, 0, 0, false);
        }
    }

    internal unsafe struct H263Decoder
    {
        public H263Decoder* Construct()
        {
            fixed (H263Decoder* self = &this) return self;
        }
    }

    internal struct H264Decoder
    {
    }

    internal struct H264Decoder2
    {
    }

    /// <summary>
    /// The H.265 engine keeps its WPP thread count and counts the parameter sets handed to it.
    /// </summary>
    internal struct H265Decoder
    {
        public int wppThreads;
        public uint parameterSets;
    }

    internal struct MPEG4Decoder
    {
    }

    internal struct VC1Decoder
    {
    }

    /// <summary>
    /// Serves VP8 and VP9, as the native VP8 encoder serves both.
    /// </summary>
    internal unsafe struct VP8Decoder
    {
        public static VP8Decoder* Construct(VP8Decoder* p)
        {
            return p;
        }
    }
}

internal unsafe struct InternalH264
{
    public Decoder.H264Decoder* decoder;
}

internal unsafe struct InternalH264ACC
{
    public Decoder.H264Decoder2* decoder;
}

internal unsafe struct InternalH265Decoder
{
    public Decoder.H265Decoder* decoder;
}

/// <summary>
/// The AV1 holder is itself the decoder.
/// </summary>
internal struct InternalAV1Decoder
{
}

internal static unsafe partial class NativeMethods
{
    public static Decoder.H264Decoder* ConstructH264Decoder(Decoder.H264Decoder* p)
    {
        return p;
    }

    public static Decoder.H264Decoder2* ConstructH264Decoder2(Decoder.H264Decoder2* p)
    {
        return p;
    }

    public static InternalAV1Decoder* InternalAV1DecoderConstructor(InternalAV1Decoder* p)
    {
        return p;
    }

    /// <summary>
    /// The AV1 destructor: the holder owns nothing.
    /// </summary>
    public static void InternalAV1DecoderDestructor(InternalAV1Decoder* p)
    {
    }
}

internal static unsafe partial class NativeMethods
{
    public static Decoder.VC1Decoder* VC1DecoderConstructor(Decoder.VC1Decoder* p)
    {
        return p;
    }
}
