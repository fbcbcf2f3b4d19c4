using System;

namespace GarriTor
{
    #pragma warning disable 1591

    /// <summary>
    /// Reads the frames of a container's tracks.
    /// </summary>
    public interface IReader : IDisposable
    {
    }

    /// <summary>
    /// Writes frames into a container's tracks.
    /// </summary>
    public interface IWriter : IDisposable
    {
    }
}
