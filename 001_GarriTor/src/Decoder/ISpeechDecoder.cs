using System;

namespace GarriTor.Decoder
{
    internal interface ISpeechDecoder : IDisposable
    {
    }

    /// <summary>
    /// Settings particular to one speech codec, given to SpeechDecoder.SetCodec.
    /// </summary>
    public interface ISpeechDecoderSpecificConfiguration
    {
    }

    /// <summary>
    /// A value particular to one speech codec, handed to the native decoder by SpeechDecoder.SetCodec.
    /// </summary>
    public struct SpeechDecoderCodecSpecificValue
    {
    }
}
