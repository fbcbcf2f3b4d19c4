// Stand-in for the native image processing objects: the face detector (it is given no settings) and the
// correlation filter object tracker, which holds the settings Init hands it.

internal unsafe struct InternalFaceDetection
{
    public ImageProcessing.FaceDetectionNative* detector;

    /// <summary>Frees the detector, which FaceDetector allocated with NativeMethods.New.</summary>
    public void Dispose()
    {
        NativeMethods.Delete(detector, 4u);
        detector = null;
    }
}

internal unsafe struct InternalObjectTracker
{
    public ImageProcessing.ObjectTrackingNative* native;
}

namespace ImageProcessing
{
    internal unsafe struct FaceDetectionNative
    {
        public bool constructed;

        public FaceDetectionNative* Construct()
        {
            constructed = true;
            fixed (FaceDetectionNative* p = &this)
                return p;
        }
    }

    internal struct ObjectTrackingNative
    {
        public uint filterSize, numScaleLevels, scaleWindowSize;
        public float regularizerSpace, nuSpace, regularizerScale, nuScale, scalePyramidAlpha;

        public void Init(uint filterSize, uint numScaleLevels, uint scaleWindowSize, float regularizerSpace, float nuSpace, float regularizerScale, float nuScale, float scalePyramidAlpha)
        {
            this.filterSize = filterSize;
            this.numScaleLevels = numScaleLevels;
            this.scaleWindowSize = scaleWindowSize;
            this.regularizerSpace = regularizerSpace;
            this.nuSpace = nuSpace;
            this.regularizerScale = regularizerScale;
            this.nuScale = nuScale;
            this.scalePyramidAlpha = scalePyramidAlpha;
        }
    }
}

internal static unsafe partial class NativeMethods
{
    public static ImageProcessing.ObjectTrackingNative* ObjectTrackingNativeConstructor(ImageProcessing.ObjectTrackingNative* p)
    {
        return p;
    }

    /// <summary>Frees the tracker, which ObjectTracker allocated with NativeMethods.New.</summary>
    public static void InternalObjectTrackerDestructor(InternalObjectTracker* p)
    {
        Delete(p->native, (uint)sizeof(ImageProcessing.ObjectTrackingNative));
        p->native = null;
    }
}
