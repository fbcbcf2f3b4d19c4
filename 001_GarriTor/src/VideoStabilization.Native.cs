namespace GarriTor
{
    public partial class VideoStabilization
    {
        /// <summary>
        /// Frees the three transforms with the sizes they were allocated with.
        /// </summary>
        private unsafe void DisposeNativeObjects()
        {
            NativeHeap.Delete(stabilizer, 24);
            NativeHeap.Delete(inputColorConverter, 44);
            NativeHeap.Delete(outputColorConverter, 44);
            stabilizer = null;
            inputColorConverter = outputColorConverter = null;
        }
    }
}
