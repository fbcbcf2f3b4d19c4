namespace GarriTor.Imaging
{
    /// <summary>
    /// Settings of the face detector.
    /// </summary>
    public class FaceDetectorConfiguration
    {
    }
}
