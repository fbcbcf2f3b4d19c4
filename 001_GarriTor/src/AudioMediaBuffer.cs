/*
 * PCM samples as bytes, with the sample width, channel count and rate needed to read them kept
 * alongside.
 */
namespace GarriTor
{
    #pragma warning disable 1591

    /// <summary>
    /// PCM samples with their format.
    /// </summary>
    public class AudioMediaBuffer : MediaBuffer<byte>
    {
        public AudioMediaBuffer(byte[] data)
            : base(data)
        {
        }

        public int BitsPerSample { get; set; }

        public int Channels { get; set; }

        public int Samplerate { get; set; }
    }
}
