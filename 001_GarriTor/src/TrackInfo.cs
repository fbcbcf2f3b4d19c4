namespace GarriTor
{
    #pragma warning disable 1591

    /// <summary>
    /// One track of a container: its number, codec and format.
    /// </summary>
    public class TrackInfo
    {
        public int TrackNumber { get; set; }

        public Codec Codec { get; set; }

        public bool IsVideo { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public double FrameRate { get; set; }

        public int Channels { get; set; }

        public int SampleRate { get; set; }

        public int BitsPerSample { get; set; }
    }

    public enum TrackStatus
    {
        /// <summary>No such track.</summary>
        Unknown,
        /// <summary>Frames remain.</summary>
        Active,
        /// <summary>Every frame was read.</summary>
        EndOfStream,
    }
}
