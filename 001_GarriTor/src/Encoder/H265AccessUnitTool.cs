using GarriTor.Container.MP4;

namespace GarriTor.Encoder
{
    /// <summary>
    /// Access-unit helper of the H.265 decoder, made for a configuration record (or none); the
    /// stand-in engine takes whole access units, so it has nothing to do.
    /// </summary>
    internal class H265AccessUnitTool
    {
        public H265AccessUnitTool(HevcDecoderConfigurationRecord configuration)
        {
        }
    }
}
