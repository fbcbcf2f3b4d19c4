using System;
using System.Collections.Generic;
using System.IO;

namespace GarriTor
{
    #pragma warning disable 1591

    /// <summary>
    /// Reads the frames of a container's tracks.
    /// </summary>
    public interface IReader : IDisposable
    {
        bool Init(Stream stream);

        List<TrackInfo> Tracks { get; }

        MediaBuffer<byte> GetNextFrame(TrackInfo track);

        TrackStatus GetTrackStatus(TrackInfo track);

        TimeSpan Position { get; set; }
    }

    /// <summary>
    /// Writes frames into a container's tracks.
    /// </summary>
    public interface IWriter : IDisposable
    {
        bool Init(Stream stream);

        bool WriteTrack(TrackInfo track, MediaBuffer<byte> inputBuffer);

        void EndTrack(TrackInfo track);
    }
}
