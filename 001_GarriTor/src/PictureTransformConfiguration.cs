namespace GarriTor
{
    /// <summary>
    /// Size of the pictures a transform takes.
    /// </summary>
    public class PictureTransformConfiguration
    {
        public int InputWidth { get; set; }
        public int InputHeight { get; set; }
    }
}
