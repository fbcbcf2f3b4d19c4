namespace GarriTor.Wave
{
    /// <summary>
    /// Speaker positions of the channels (a channel mask).
    /// </summary>
    [System.Flags]
    public enum AudioChannel
    {
    }
}
