// Stand-in for the Media Foundation transforms of the native CommonCodec (the video stabilizer and the
// colour converter): each holds the settings it is given (its input and output media types and sizes,
// and whether it was initialised and started streaming); no picture passes through them.
using System;

internal static unsafe class CommonCodec
{
    public static readonly Guid MFVideoFormat_RGB24 = new Guid("00000014-0000-0010-8000-00aa00389b71");
    public static readonly Guid MFVideoFormat_NV12 = new Guid("3231564e-0000-0010-8000-00aa00389b71");

    public struct MFVideoStabilizer
    {
        public MFTransform transform;
        public static MFVideoStabilizer* Construct(MFVideoStabilizer* p) { return p; }
        public static void MFT_Init(MFVideoStabilizer* p) { p->transform.initialized = true; }
        public static void MFT_SetType(MFVideoStabilizer* p, Guid type, int width, int height) { p->transform.input = new MFType(type, width, height); }
        public static void MFT_SetOutput(MFVideoStabilizer* p, Guid type, int width, int height) { p->transform.output = new MFType(type, width, height); }
        public static void MFT_ProcessInput(MFVideoStabilizer* p) { p->transform.streaming = true; }
    }

    public struct MFColorConverter
    {
        public MFTransform transform;
        public static MFColorConverter* Construct(MFColorConverter* p) { return p; }
        public static void MFT_Init(MFColorConverter* p) { p->transform.initialized = true; }
        public static void MFT_SetType(MFColorConverter* p, Guid type, int width, int height) { p->transform.input = new MFType(type, width, height); }
        public static void MFT_SetOutput(MFColorConverter* p, Guid type, int width, int height) { p->transform.output = new MFType(type, width, height); }
        public static void MFT_ProcessInput(MFColorConverter* p) { p->transform.streaming = true; }
    }

    public struct MFTransform
    {
        public MFType input, output;
        public bool initialized, streaming;
    }

    public struct MFType
    {
        public Guid subtype;
        public int width, height;
        public MFType(Guid subtype, int width, int height) { this.subtype = subtype; this.width = width; this.height = height; }
    }
}
