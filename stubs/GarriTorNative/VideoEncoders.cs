// Stand-in for the native video encoders (H.263, MPEG-4, H.264 software and accelerated, H.265, VC-1,
// VP8/VP9): each returns the picture it is given as one coded frame; the first frame, and each one
// after a key-frame request, is marked key. Every encoder struct starts with the handle of its
// managed engine, so a cast to IBaseVideoEncoder* reaches it.
using System;
using System.Runtime.InteropServices;
using Video.Common;

namespace Video.Common
{
    internal enum NativeCodecOperationStatusType
    {
        OK,
        CORRUPTED_FRAME,
        DROP_FRAME,
        INVALID_INPUT,
        INIT_ERROR,
        EXCEPTION_CAPTURED,
        EXCEPTION_UNKNOWN,
        OUTPUT_TOO_SMALL,
        NO_CFG_INFO_AVAILBALE,
        NO_IMPLEMENTATION
    }
}

namespace Encoder
{
    /// <summary>
    /// The engine: it remembers whether the next frame must be a key frame.
    /// </summary>
    internal sealed unsafe class VideoEncoderEngine
    {
        private bool keyFrameRequested = true;

        public void RequestKeyFrame()
        {
            keyFrameRequested = true;
        }

        public Network.RawPacket* Encode(byte* data, uint length)
        {
            var frame = new byte[length];
            Marshal.Copy(new IntPtr(data), frame, 0, frame.Length);
            var packet = Network.RawPacket.Create(frame, 0, 0, keyFrameRequested);
            keyFrameRequested = false;
            return packet;
        }
    }

    /// <summary>
    /// The common view of every native video encoder.
    /// </summary>
    internal unsafe struct IBaseVideoEncoder
    {
        public IntPtr engine;

        /// <summary>
        /// Gives any encoder struct (each starts with the engine handle) a new engine.
        /// </summary>
        public static T* Construct<T>(T* p) where T : unmanaged
        {
            ((IBaseVideoEncoder*)p)->engine = NativeHandle.Alloc(new VideoEncoderEngine());
            return p;
        }

        public static void Destruct(void* p)
        {
            NativeHandle.Free(ref ((IBaseVideoEncoder*)p)->engine);
        }

        /// <summary>
        /// Codes one picture into *output (a packet from the allocator, freed by the caller);
        /// keyFrame asks for a key frame.
        /// </summary>
        public NativeCodecOperationStatusType Encode(byte* data, uint length, bool keyFrame, Network.RawPacket** output)
        {
            var encoder = NativeHandle.Get<VideoEncoderEngine>(engine);
            if (keyFrame)
            {
                encoder.RequestKeyFrame();
            }
            *output = encoder.Encode(data, length);
            return NativeCodecOperationStatusType.OK;
        }
    }

    internal unsafe struct H263Encoder
    {
        public IntPtr engine;

        internal enum FrameTypes
        {
            INTRA
        }

        public H263Encoder* Construct()
        {
            fixed (H263Encoder* self = &this) return IBaseVideoEncoder.Construct(self);
        }

        /// <summary>
        /// INTRA asks for a key frame next.
        /// </summary>
        public void SetFrameType(FrameTypes type)
        {
            NativeHandle.Get<VideoEncoderEngine>(engine).RequestKeyFrame();
        }
    }

    internal struct H264Encoder
    {
        public IntPtr engine;
    }

    internal struct H264Encoder2
    {
        public IntPtr engine;
    }

    internal struct H265Encoder
    {
        public IntPtr engine;
    }

    internal struct MPEG4Encoder
    {
        public IntPtr engine;
    }

    internal struct VC1Encoder
    {
        public IntPtr engine;
    }

    /// <summary>
    /// Serves VP8 and VP9.
    /// </summary>
    internal unsafe struct VP8Encoder
    {
        public IntPtr engine;

        public static VP8Encoder* Construct(VP8Encoder* p)
        {
            return IBaseVideoEncoder.Construct(p);
        }
    }
}

internal unsafe struct InternalH265Encoder
{
    public Encoder.H265Encoder* encoder;
}

internal static unsafe partial class NativeMethods
{
    public static Encoder.H264Encoder* ConstructH264Encoder(Encoder.H264Encoder* p)
    {
        return Encoder.IBaseVideoEncoder.Construct(p);
    }

    public static Encoder.H264Encoder2* ConstructH264Encoder2(Encoder.H264Encoder2* p)
    {
        return Encoder.IBaseVideoEncoder.Construct(p);
    }
}

internal static unsafe partial class NativeMethods
{
    public static Encoder.VC1Encoder* VC1EncoderConstructor(Encoder.VC1Encoder* p)
    {
        return Encoder.IBaseVideoEncoder.Construct(p);
    }
}
