using System;

namespace GarriTor.Encoder
{
    /// <summary>
    /// An audio encoder as AudioEncoderFactory hands it out.
    /// </summary>
    public interface IAudioEncoderBase : IDisposable
    {
    }
}
