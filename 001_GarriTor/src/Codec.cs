namespace GarriTor
{
    #pragma warning disable 1591

    /// <summary>
    /// Media formats. The numbers 0 to 23 and 48 to 50 are those AVIReader maps its track types to,
    /// 38 to 54 those SpeechEncoder maps to its native codecs; one format under several names
    /// shares its number.
    /// </summary>
    public enum Codec
    {
        // AVI track types (AVIReader.StreamTrackToCodec); generic audio and unknown types give 0.
        None = 0,
        AudioCbr = 1,
        AudioVbr = 2,
        Application = 3,
        Control = 4,
        DIVX4 = 5,
        DIVX5 = 6,
        DV = 8,
        DXN = 10,
        FLV1 = 11,
        FLV4 = 15,
        H263 = 20,
        V34 = H263,
        VP6 = 21,
        H264 = 22,
        MPEG4 = 23,
        MPEG4V = MPEG4,

        H265 = 24,
        VC1 = 25,
        VP8 = 26,
        VP9 = 27,
        AV1 = 28,
        RAW_IMAGE = 29,
        RGB = 30,
        I420 = 31,

        // Speech codecs run from SpeechCodecPCMMULAW to SpeechCodecSiren; 41 has no native codec.
        SpeechCodecPCMMULAW = 38,
        SpeechCodecPCMALAW = 39,
        SpeechCodecAMR = 40,
        SpeechCodecAMRWideband = 42,
        SpeechCodecG722 = 43,
        SpeechCodecG726_32 = 44,
        SpeechCodecILBC = 45,
        SpeechCodecPCM = 46,
        SpeechCodecG1111 = 47,
        SpeechCodecG723 = 48,
        AudioCodecMP3 = 49,
        SpeechCodecWAVLAW = 50,
        SpeechCodecMP3PRO = 51,
        SpeechCodecMP2 = 52,
        SpeechCodecSpeex = 53,
        SpeechCodecNone = 54,
        SpeechCodecAMRNarrowband = 55,
        SpeechCodecAMRwb_Plus = 56,
        SpeechCodecAMRWBE = 57,
        SpeechCodecAMRNBE = 58,
        SpeechCodecAMRWbP = 59,
        SpeechCodecG729 = 60,
        SpeechCodecG729N = 61,
        SpeechCodecG726_40 = 62,
        SpeechCodecG726_24 = 63,
        SpeechCodecG726_16 = 64,
        SpeechCodecEVRC = 65,
        SpeechCodecEVRC0 = 66,
        SpeechCodecEVRC1 = 67,
        SpeechCodecQCELP = 68,
        SpeechCodecGSMHR = 69,
        SpeechCodeciSAC = 70,
        SpeechCodecSiren = 71,

        AudioCodecWMAVoice = 72,
        AudioCodecWMAStandard = 73,
        AudioCodecWMAPro = 74,
        AudioCodecWMALossless = 75,
        AudioCodecFLAC = 76,
        AudioCodecMLP = 77,
        AudioCodecAC3 = 78,
        AudioCodecEAC3 = 79,
        AudioCodecTrueHD = 80,
        AudioCodecALAC = 81,
        AudioCodecATRAC = 82,
        AudioCodecAAC_LC = 83,
        AudioCodecAAC_LTP = 84,
        AudioCodecAAC_WB = 85,
        AudioCodecAAC_Scale = 86,
        AudioCodecHE_AAC = 87,
        AudioCodecHE_AAC_PlusV2 = 88,
        AudioCodecDTSHighRes = 89,
        AudioCodecDTSMasterAudio = 90,
        AudioCodecDTSCore = 91,
        AudioCodecLBR = 92,
        AudioCodecDTSHDExss = 93,
        AudioCodecDTSHDExssX = 94,
        AudioCodecDTSHDExssXll = 95,
        AudioCodecWAV = 96,
        AudioCodecFLT = 97,
        AudioCodecPCMSigned = 98,
        AudioCodecOgg = 99,
        AudioCodecVorbis = 100,
        AudioCodecOpus = 101,
    }

    /// <summary>
    /// Kind of a coded video frame; each codec family names the same kind its own way.
    /// </summary>
    public enum VideoFrameType
    {
        None = 0,
        N = None,
        I = 1,
        IFrame = I,
        Video_Frame_Intra = I,
        Header = I,
        P = 2,
        PredictedFrame = P,
        Inter = P,
        B = 3,
        S = 4,
        /// <summary>Parameter sets, which the frames after them depend on.</summary>
        DependentFrame = 5,
    }

    /// <summary>
    /// Result of a codec call; the upper-case names mirror the native status values.
    /// </summary>
    public enum CodecOperationStatus
    {
        OK = 0,
        Success = OK,
        CORRUPTED_DATA = 1,
        DROP_FRAME = 2,
        INVALID_INPUT = 3,
        InvalidParameters = INVALID_INPUT,
        INIT_ERROR = 4,
        EXCEPTION_CAPTURED = 5,
        EXCEPTION_UNKNOWN = 6,
        OUTPUT_LENGTH_TOO_SMALL = 7,
        NO_CFG_INFO_AVAILBALE = 8,
        NO_IMPLEMENTATION = 9,
        Error = 10,
        FatalError = Error,
    }

    public enum SpeechStreamType
    {
        STREAM_TYPE_NORMAL = 1,
    }
}
